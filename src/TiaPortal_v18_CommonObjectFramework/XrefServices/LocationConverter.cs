using System;
using System.Linq;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable.util;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// This class is used to convert the IECPL binary keys and the XRef location.
    /// </summary>
    public class LocationConverter
    {
        /// <summary>
        /// Two Int32 values and one Int16, as written by ToBinaryNetUid: 10 bytes. HasIdPathEncoded
        /// treats any longer location as carrying an id path.
        /// </summary>
        private const int NetId_UId_Size = 4 + 4 + 2;

		/// <summary>
		/// Converts two module indexes to a binary as used as IECPL cross reference key.
		/// </summary>
		/// <param name="netId">the network ID</param>
		/// <param name="uId">The unit ID</param>
		/// <param name="referenceXRefObjectType">Type of the reference X reference object.</param>
		/// <returns>the converted binary key</returns>
		public static Binary ToBinaryNetUid( int netId, int uId, XRefObjectType referenceXRefObjectType )
		{
			// Layout: netId (4 bytes), uId (4 bytes), object type (2 bytes), 10 bytes in total.
			IBinaryWriter location = Binary.CreateWriter();
			location.AppendInt32( netId );
			location.AppendInt32( uId );
            location.AppendInt16( (short)referenceXRefObjectType );
			return location.ToBinary();
		}

        /// <summary>
        /// Converts a IECPL member Id as ArrayOfUInt as well as a binary to represent it.
        /// </summary>
        /// <param name="memberIdPath">The member Id array.</param>
        /// <returns>the resulting binary</returns>
        public static Binary ToBinaryMemberIdPath( ArrayOfUInt memberIdPath )
        {
            // Ids are written as Int32 with no count in front, so the result is 4 bytes per id.
            // BinaryToMemberPath relies on this and divides the length by 4.
            var idArray = memberIdPath.ToArray();
            IBinaryWriter location = Binary.CreateWriter();
            for ( int i = 0; i < idArray.Length; i++ )
            {
                location.AppendInt32( (int) idArray[i] );
            }
            return location.ToBinary();
        }

        /// <summary>
        /// Converts the netId, uid, and member Id path to a binary representation as used as IECPL cross reference key.
        /// </summary>
        /// <param name="netId">The network id.</param>
        /// <param name="uId">The unit id.</param>
        /// <param name="memberIdPath">The member Id array.</param>
        /// <returns>the resulting binary</returns>
        public static Binary ToBinaryNetIdUidAndMemberIdPath( int netId, int uId,  ArrayOfUInt memberIdPath )
        {
            IBinaryWriter location = Binary.CreateWriter();
            location.AppendInt32( netId );
            location.AppendInt32( uId );
            var idArray = memberIdPath.ToArray();
            // The count is a single byte, so only paths of up to 255 ids can be read back by
            // GetEncodedIndexInformationBinary.
            location.AppendByte( (byte) idArray.Length );
            for ( int i = 0; i < idArray.Length; i++ )
            {
                location.AppendInt32( (int) idArray[i] );
            }
            // The two trailing zero bytes act as empty index information. They also keep an empty
            // path longer than 10 bytes (4 + 4 + 1 + 2 = 11) so that HasIdPathEncoded still
            // detects it. With two ids the key is 4 + 4 + 1 + 8 + 2 = 19 bytes.
            location.AppendUInt16( 0 );
            return location.ToBinary();
        }

        /// <summary>
        /// Converts the netId, uid, and member Id path and index information to a binary representation as used as IECPL cross reference key.
        /// </summary>
        /// <param name="netId">The network id.</param>
        /// <param name="uId">The unit id.</param>
        /// <param name="memberIdPath">The member Id array.</param>
        /// <param name="indexInformation">This index information is used to locate the exact sub object.</param>
        /// <returns>the resulting binary</returns>
        public static Binary ToBinaryNetIdUidMemberIdPathAndIndexInformation( int netId, int uId, ArrayOfUInt memberIdPath, Binary indexInformation )
        {
            var location = Binary.CreateWriter();
            location.AppendInt32( netId );
            location.AppendInt32( uId );
            var idArray = memberIdPath.ToArray();
            location.AppendByte( (byte) idArray.Length );
            for ( int i = 0; i < idArray.Length; i++ )
            {
                location.AppendInt32( (int) idArray[i] );
            }
            // The index information carries no length. It must come last, because readers take all
            // remaining bytes as index information.
            location.AppendBytes( indexInformation.Bytes);
            return location.ToBinary();
        }

        /// <summary>
        /// Converts a IECPL reference Id to a binary representation as used as IECPL cross reference key.
        /// </summary>
        /// <param name="refId">The reference id.</param>
        /// <returns>a binary representation</returns>
        public static Binary ToBinaryRefId( int refId )
        {
            var location = Binary.CreateWriter();
            location.AppendInt32( refId );
            return location.ToBinary();
        }

        /// <summary>
        /// Extracts the net id and the unit id from the internal data format.
        /// </summary>
        /// <param name="location">The binary location.</param>
        /// <param name="netId">The network id.</param>
        /// <param name="uId">The unit id.</param>
        public static void BinaryToNetIdUId( Binary location, out Int32 netId, out Int32 uId )
        {
            // Only the first 8 bytes are read, so this works for every layout that starts with
            // netId and uId.
            var reader = location.CreateReader();
            netId = reader.ReadInt32();
            uId = reader.ReadInt32();
        }

        /// <summary>
        /// Converts the sub object struct to an array of unsigned integers.
        /// </summary>
        /// <param name="subObject">The sub object.</param>
        /// <returns>The resulting array</returns>
        public static uint[] BinaryToMemberPath( Binary subObject )
        {
            var reader = subObject.CreateReader();
            // Integer division drops trailing bytes. A 10-byte input gives 2 ids and ignores the
            // last 2 bytes.
            var result = new UInt32[subObject.Bytes.Length / 4];
            for ( int i = 0; i < result.Length; i++ )
            {
                result[i] = (UInt32) reader.ReadInt32();
            }
            return result;
        }

        /// <summary>
        /// Gets the encoded index information binary.
        /// </summary>
        /// <param name="hierarchyObject">The hierarchy object.</param>
        /// <param name="memberPath">the member path</param>
        /// <returns>The encoded index information, or an empty binary if there is none.</returns>
        public static Binary GetEncodedIndexInformationBinary( IXRefHierarchyObject hierarchyObject, out uint[] memberPath )
        {
            if ( hierarchyObject == null )
                throw new ArgumentNullException( "hierarchyObject" );

            // Set before any early return, so callers get the sub-object path even when the
            // location has no encoded id path.
            memberPath = XRefBrowsableUtil.ConvertIdPath( hierarchyObject.GetSubObject() );

            if ( memberPath == null)
                throw new ArgumentNullException( "memberPath" );

            Binary location = hierarchyObject.GetLocation();
            // An empty location returns empty index information and keeps the sub-object member
            // path.
            if ( location == Binary.Empty )
                return Binary.Empty;

            var reader = location.CreateReader();
            // netId and uId are skipped; only the position after them matters.
            reader.ReadInt32(); // netId Int32
            reader.ReadInt32(); // uId Int32
            var indexInformation = Binary.Empty;
            // A plain 10-byte netId/uId/type key has no id path; its type bytes are left unread
            // and empty index information is returned.
            if ( HasIdPathEncoded( location ) )
            {
                int arrayLength = reader.ReadByte();
                var idPath = new UInt32[arrayLength];
                for ( int i = 0; i < arrayLength; i++ )
                {
                    // A read past the end means the location is malformed. Empty index information
                    // is then returned, and memberPath keeps the sub-object path because it is
                    // replaced only after every id has been read.
                    try
                    {
                        idPath[i] = (UInt32) reader.ReadInt32();
                    }
                    catch ( InvalidOperationException )
                    {
                        // This means that we are dealing with a malformed binary
                        return Binary.Empty;
                    }
                }
                memberPath = idPath;

                // Extract the encoded index information from the binary
                indexInformation = new Binary( reader.ReadBytes() );
            }
            return indexInformation;
        }

        /// <summary>
        /// Determines whether the binary is a valid IECPL XRef binary that uses an encoded Id part.
        /// </summary>
        /// <param name="location">The binary.</param>
        /// <returns>True, there is an encoded Id path</returns>
        public static bool HasIdPathEncoded( Binary location )
        {
            return location.Bytes.Count() > NetId_UId_Size;
        }
    }
}
