/*
 * Turns member-access cross-reference browsables into common object ids and rebuilds them from
 * those ids. The static helper fixes the stream layout: an Int32 count, that many UInt32 member
 * ids, then one byte block holding the converted index data. Its Resolve reads the same fields in
 * the same order, so the two methods must change together. Both support classes reject unexpected
 * object types, hand the id path and index data to the helper, and return the object the id
 * relates to. The resolver reads an id back under a core-object parent and builds a new
 * VariableTagMemberAccessXRefBrowsable from it.
 */
using System;

using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;

using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.Lang.Model.Idents;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

using Siemens.Automation.DomainModel;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.CrossReference.Services.CommonObjectIdResolver
{
    internal static class VariableMemberCommonObjectIdHelper
    {
        /// <summary>
        /// Example: an id path of 4 and 9 writes Int32 2, UInt32 4, UInt32 9, then the bytes from
        /// IndexReferenceConverter. The byte block gets no length field of its own here, and
        /// Resolve reads it back with a parameterless ReadBytes.
        /// </summary>
        public static void WriteId(ICommonObjectIdWriter writer, 
            ArrayOfUInt idPath, 
            XRefIndexInformation indexInformation)
        {
            // id-path
            //
            writer.WriteInt32(idPath.Count);
            // The count written above must equal the number of ids written here, because Resolve
            // reads exactly that many UInt32 values.
            foreach (uint memberId in idPath)
            {
                writer.WriteUInt32(memberId);
            }

            //index informations
            //
            Siemens.Automation.XRef.Data.Binary indexInfosAsArray =
                Siemens.Welrator.Lang.CrossReference.Services.IndexReference.IndexReferenceConverter.ToBinary(
                indexInformation.GetIndices(),
                indexInformation.References);

            writer.WriteBytes(indexInfosAsArray.Bytes);
        }

       
        /// <summary>
        /// Reads in the exact order WriteId wrote, so the count comes first, then the member ids,
        /// then the single byte block.
        /// </summary>
        public static void Resolve(
            ICommonObjectIdReader reader,
            out Siemens.Welrator.Lang.Model.Idents.ArrayOfUInt idPath,
            out Siemens.Welrator.PlcLanguages.CrossReference.XRefIndexInformation indexInformation)
        {
            // id-path
            int arraySize = reader.ReadInt32();
            // The count read from the stream sizes the array, and the loop below fills every slot.
            idPath = new ArrayOfUInt(arraySize);
            for (int i = 0; i < arraySize; i++)
            {
                idPath[i] = reader.ReadUInt32();
            }

            // index informations
            Siemens.Automation.XRef.Data.Binary indexInfosAsArray = new Siemens.Automation.XRef.Data.Binary(reader.ReadBytes());


            // The index data is rebuilt from the byte block, and arraySize (the id-path length
            // read above) goes to the converter along with it.
            indexInformation = new Siemens.Welrator.PlcLanguages.CrossReference.XRefIndexInformation(
                Siemens.Welrator.Lang.CrossReference.Services.IndexInformation.IndexInformationConverter.ToArray(indexInfosAsArray, arraySize));
        }
    }



    /// <summary>
    /// Builds ids only for VariableTagMemberAccessXRefBrowsable objects and names the tag-access
    /// resolver below as their reader.
    /// </summary>
    [ExportDlc("Welrator.Lang.CrossReference.VariableTagMemberAccessXRefCommonObjectIdSupport")]
    internal class VariableTagMemberAccessXRefCommonObjectIdSupport : Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs.AbstractDlc,
        ICommonObjectIdSupport
    {
        #region ICommonObjectIdSupport Member

        string ICommonObjectIdSupport.ResolverDlcId
        {
            // This string equals the ExportDlc id on
            // VariableTagMemberAccessXRefCommonObjectIdResolver below, so the two must stay in
            // step.
            get { return "Welrator.Lang.CrossReference.VariableTagMemberAccessXRefCommonObjectIdResolver"; }
        }

        object ICommonObjectIdSupport.WriteId(object commonObject, CommonObjectIdFormat format, ICommonObjectIdWriter writer)
        {
            VariableTagMemberAccessXRefBrowsable browsable = commonObject as VariableTagMemberAccessXRefBrowsable;
            // Any other type, and null, throws before anything is written, so the stream never
            // receives a partial id.
            if (browsable == null)
            {
                throw new IECPL_XRefException("CommonObjectIdSupport.WriteId: Expected commonObject as variable indexed tag access browsable");
            }

            // The browsable's index information is wrapped in a new XRefIndexInformation before
            // the helper converts it to bytes.
            VariableMemberCommonObjectIdHelper.WriteId(writer, 
                browsable.IdPath, 
                new XRefIndexInformation(browsable.GetIndexInformation()));

            // relation to the object whose id is written (the tag) instead of its owner
            return browsable.Tag;
        }
        #endregion
    }

    /// <summary>
    /// Resolver for VariableTagMemberAccessXRefBrowsable browsables
    /// </summary>
    [ExportDlc("Welrator.Lang.CrossReference.VariableTagMemberAccessXRefCommonObjectIdResolver")]
    internal class VariableTagMemberAccessXRefCommonObjectIdResolver : Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs.AbstractDlc,
        ICommonObjectIdResolver,
        IStrongCommonObjectIdResolver
    {
        #region IStrongCommonObjectIdResolver Member

        /// <summary>
        /// The format argument is not used, and both interface entry points end in the strong
        /// overload below.
        /// </summary>
        object ICommonObjectIdResolver.Resolve(CommonObjectIdFormat format, ICommonObjectIdReader reader, object parent)
        {
            return ((IStrongCommonObjectIdResolver)this).Resolve(reader, parent);
        }

        object IStrongCommonObjectIdResolver.Resolve(ICommonObjectIdReader reader, object parent)
        {
            // A null parent also fails this check, because the is test is false for null.
            if (!(parent is ICoreObject))
            {
                throw new Siemens.Welrator.PlcLanguages.CrossReference.IECPL_XRefException("Resolve common object id: parent object must be a core object instance");
            }

            Siemens.Welrator.PlcLanguages.CrossReference.XRefIndexInformation indexInformation = new XRefIndexInformation();
            Siemens.Welrator.Lang.Model.Idents.ArrayOfUInt idPath;
            // Both values come from the stream in the layout that
            // VariableMemberCommonObjectIdHelper.WriteId produced.
            VariableMemberCommonObjectIdHelper.Resolve(reader, out idPath, out indexInformation);

            // The parent core object becomes the owner of the rebuilt browsable.
            return new VariableTagMemberAccessXRefBrowsable((ICoreObject)parent,
                             idPath,
                             indexInformation);
        }

        #endregion

    }


    #region VariableMemberAccessXRefBrowsable

    /// <summary>
    /// Converter for UnifiedMemberAccessXRefBrowsable browsables
    /// </summary>
    [ExportDlc("Welrator.Lang.CrossReference.VariableMemberAccessXRefCommonObjectIdSupport")]
    internal class VariableMemberAccessXRefCommonObjectIdSupport : Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs.AbstractDlc,
        ICommonObjectIdSupport
    {
        #region ICommonObjectIdSupport Member

        string ICommonObjectIdSupport.ResolverDlcId
        {
            // This string names VariableMemberAccessXRefCommonObjectIdResolver as the resolver for
            // ids written by this class.
            get { return "Welrator.Lang.CrossReference.VariableMemberAccessXRefCommonObjectIdResolver"; }
        }

        object ICommonObjectIdSupport.WriteId(object commonObject, CommonObjectIdFormat format, ICommonObjectIdWriter writer)
        {
            // Only UnifiedMemberAccessXRefBrowsable instances are accepted, and everything else,
            // including null, throws.
            UnifiedMemberAccessXRefBrowsable browsable = commonObject as UnifiedMemberAccessXRefBrowsable;
            if (browsable == null)
            {
                throw new IECPL_XRefException("CommonObjectIdSupport.WriteId: Expected commonObject as variable indexed interface access browsable");
            }

            // Unlike the tag variant, this passes GetIndexInformation() straight to the helper
            // without wrapping it.
            VariableMemberCommonObjectIdHelper.WriteId(writer ,browsable.IdPath, browsable.GetIndexInformation());

            // RootObject is returned as the object the written id relates to.
            return browsable.RootObject;
        }
        #endregion

    }
    #endregion

}
