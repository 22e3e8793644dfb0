/*
 * Unit tests pin the behaviour of the cross-reference parsing and encoding helpers: the absolute,
 * block and symbolic address scanners, the index-reference and location binary converters,
 * array-index filter matching, access-path text building and know-how-protection result matching.
 * Many inputs are PlainHierarchyObject instances whose binary slots are filled by the converters
 * under test, so encoders and decoders are checked against each other. The class keeps no mutable
 * fields, and its helpers at the end build fresh objects on each call.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.Resolver;
using Siemens.Welrator.Lang.CrossReference.Services.IndexInformation;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using Siemens.Welrator.Lang.CrossReference.Services.ResultMatching;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Scanner;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Toolbox;
using Xunit;
using static Siemens.Welrator.PlcLanguages.CrossReference.IecplXRefSupportUtil;

namespace Siemens.Welrator.Lang.CrossReference.Tests
{
    public class ParsingTests
    {
        /// <summary>
        /// int.MinValue, placed in index arrays where the tests expect an index to count as
        /// variable: HasVariableIndexInformation becomes true, and a candidate holding it matches a
        /// concrete search index as FilteredEqual.
        /// </summary>
        private const int V = int.MinValue;

        [Theory]
        [InlineData("e1.7", "%I1.7", "%E1.7")]
        [InlineData("%QB3", "%QB3", "%AB3")]
        [InlineData("z3", "%C3", "%Z3")]
        public void AbsoluteScannerNormalisesBothMnemonics(string text, string international, string german)
        {
            // Each row gives one input and both spellings the scanner must produce; GetAddress
            // with Mnemonic.BOOL and with Mnemonic.FC selects the two forms, so e1.7 comes back as
            // %I1.7 and %E1.7.
            var info = AbsoluteScanner.Scan(text);
            Assert.True(info.IsValid);
            Assert.Equal(international, info.GetAddress(Mnemonic.BOOL));
            Assert.Equal(german, info.GetAddress(Mnemonic.FC));
        }

        [Theory]
        [InlineData("%M0.8")]
        [InlineData("%MB0.1")]
        [InlineData("Motor")]
        public void AbsoluteScannerRejectsInvalidAddresses(string text)
        {
            // Each row, including the plain name Motor, must leave IsValid false.
            Assert.False(AbsoluteScanner.Scan(text).IsValid);
        }

        [Theory]
        [InlineData("FB1", "%FB1")]
        [InlineData("%db10", "%DB10")]
        public void BlockScannerReadsBlockNames(string text, string address)
        {
            // Case is normalised and a missing % is added, as FB1 and %db10 show; x1 must fail.
            var info = BlockScanner.Scan(text);
            Assert.True(info.IsValid);
            Assert.Equal(address, info.GetAddress());
            Assert.False(BlockScanner.Scan("x1").IsValid);
        }

        [Fact]
        public void SymbolicScannerSplitsPathsAndRebuildsSubPaths()
        {
            var info = SymbolicScanner.Scan("\"Block\".Member[1]");
            Assert.True(info.IsValid);
            // Level counts the path parts, here Block and Member[1], and GetPath(1, ".") rejoins
            // the parts from index 1 on with the given separator, keeping the array suffix.
            Assert.Equal(2, info.Level);
            Assert.Equal("Member[1]", info.GetPath(1, "."));

            // The leading # does not appear in the first identifier, and a multi-dimensional index
            // list is split into one string per dimension, kept on the part it follows.
            var local = SymbolicScanner.Scan("#local.a[1,2].b");
            Assert.Equal(new[] { "local", "a", "b" }, new[] { local.Parts[0].Identifier, local.Parts[1].Identifier, local.Parts[2].Identifier });
            Assert.Equal(new[] { "1", "2" }, local.Parts[1].ArrayAccess);
        }

        [Theory]
        [InlineData("A[1]x")]
        [InlineData("A]")]
        public void SymbolicScannerRejectsBrokenPaths(string text)
        {
            // Text after a closing bracket and an unmatched ] must both invalidate the whole path.
            Assert.False(SymbolicScanner.Scan(text).IsValid);
        }

        [Fact]
        public void IndexReferenceConverterWritesVersion2AndReadsItBack()
        {
            // Three members: null means no index for that member, {3,4} two fixed indices and {V}
            // one variable index; no reference signs are passed.
            var binary = IndexReferenceConverter.ToBinary(new[] { null, new[] { 3, 4 }, new[] { V } }, new List<RefSign>());
            // The exact byte string is pinned, so any change to the stored layout fails here.
            Assert.Equal("02-02-0A-00-11-01-03-00-00-00-04-00-00-00", binary.ToString());

            // The member count 3 is passed back in, so the null first entry is restored as null.
            var info = IndexReferenceConverter.ToArray(binary, 3);
            Assert.Null(info.GetIndices()[0]);
            Assert.Equal(new[] { 3, 4 }, info.GetIndices()[1]);
            Assert.Equal(new[] { V }, info.GetIndices()[2]);
            Assert.True(info.HasVariableIndexInformation());
            // ReferenceIndexElement must compare by value, index array included, not by reference.
            Assert.True(new ReferenceIndexElement(1, 2, RefSign.NonArray, VarPosition.None, new[] { 3, 4 })
                .Equals(new ReferenceIndexElement(1, 2, RefSign.NonArray, VarPosition.None, new[] { 3, 4 })));
        }

        [Fact]
        public void IndexReferenceConverterRoundTripsReferenceSignsAndEmptyInput()
        {
            // A reference sign given with the member must come back in References[0] next to its
            // indices, with V kept alongside a fixed 7.
            var binary = IndexReferenceConverter.ToBinary(new[] { new[] { V, 7 } }, new List<RefSign> { RefSign.TopIndexNotNull });
            var info = IndexReferenceConverter.ToArray(binary, 1);
            Assert.Equal(new[] { V, 7 }, info.GetIndices()[0]);
            Assert.Equal(RefSign.TopIndexNotNull, info.References[0]);

            // No members encode to Binary.Empty, and decoding Binary.Empty still yields one null
            // entry per requested member.
            Assert.Equal(Binary.Empty, IndexReferenceConverter.ToBinary(new int[0][], new List<RefSign>()));
            Assert.Equal(new int[][] { null, null }, IndexReferenceConverter.ToArray(Binary.Empty, 2).GetIndices());
        }

        [Fact]
        public void IndexInformationConverterTellsVersionsApart()
        {
            var v2 = IndexReferenceConverter.ToBinary(new[] { new[] { 1 } }, new List<RefSign>());
            // Binary.Empty and ToBinary output both count as V2; the two-byte buffer of zeros is
            // read as V1 and yields no index information, while the buffer starting with 1 must
            // throw DataCorruptedException.
            Assert.Equal(IdxVersion.V2, IndexInformationConverter.GetIndexVersion(Binary.Empty));
            Assert.Equal(IdxVersion.V2, IndexInformationConverter.GetIndexVersion(v2));
            Assert.Equal(IdxVersion.V1, IndexInformationConverter.GetIndexVersion(new Binary(new byte[] { 0, 0 })));
            Assert.Equal(new[] { 1 }, IndexInformationConverter.ToArray(v2, 1).GetIndices()[0]);
            Assert.False(IndexInformationConverter.ToArray(new Binary(new byte[] { 0, 0 }), 1).HasIndexInformation());
            Assert.Throws<DataCorruptedException>(() => IndexInformationConverter.ToArray(new Binary(new byte[] { 1, 5 }), 1));
        }

        [Fact]
        public void LocationConverterBuildsAndReadsLocationKeys()
        {
            // A location key with the member id path 7, 9 must be detected by HasIdPathEncoded;
            // the pinned bytes fix its layout.
            var withPath = LocationConverter.ToBinaryNetIdUidAndMemberIdPath(3, 4, new ArrayOfUInt(new uint[] { 7, 9 }));
            Assert.Equal("03-00-00-00-04-00-00-00-02-07-00-00-00-09-00-00-00-00-00", withPath.ToString());
            Assert.True(LocationConverter.HasIdPathEncoded(withPath));

            var index = IndexReferenceConverter.ToBinary(new[] { null, new[] { 2 } }, new List<RefSign>());
            // The index binary is packed after the member path into the location slot, and
            // GetEncodedIndexInformationBinary must split it back into the index bytes and the
            // path.
            var located = new PlainHierarchyObject(default, null, null, Binary.Empty, Binary.Empty,
                LocationConverter.ToBinaryNetIdUidMemberIdPathAndIndexInformation(3, 4, new ArrayOfUInt(new uint[] { 7, 9 }), index), Binary.Empty);
            Assert.Equal(index, LocationConverter.GetEncodedIndexInformationBinary(located, out uint[] memberPath));
            Assert.Equal(new uint[] { 7, 9 }, memberPath);

            // Without a path the key is 10 bytes long and HasIdPathEncoded is false, yet
            // BinaryToNetIdUId still recovers 3 and 4.
            var netUid = LocationConverter.ToBinaryNetUid(3, 4, XRefObjectType.Unspecified);
            Assert.Equal(10, netUid.Length);
            Assert.False(LocationConverter.HasIdPathEncoded(netUid));
            LocationConverter.BinaryToNetIdUId(netUid, out int netId, out int uid);
            Assert.Equal((3, 4), (netId, uid));
            // A ref id is written as four little-endian bytes, so 42 gives 2A-00-00-00.
            Assert.Equal("2A-00-00-00", LocationConverter.ToBinaryRefId(42).ToString());
        }

        [Fact]
        public void ArrayIndexMatchingComparesFilters()
        {
            IXRefArrayIndexMatching matching = new XRefArrayIndexMatching();
            var search = Member(new[] { null, new[] { 4 } });
            // Against search {null,{4}}: a candidate with V at the same place gives FilteredEqual,
            // the same 4 gives Equal, and a candidate with no members gives NotEqual.
            Assert.Equal(FilterMatch.FilteredEqual, matching.IsIndexFilterMatching(search, Member(new[] { null, new[] { V } })));
            Assert.Equal(FilterMatch.Equal, matching.IsIndexFilterMatching(search, Member(new[] { null, new[] { 4 } })));
            Assert.Equal(FilterMatch.NotEqual, matching.IsIndexFilterMatching(search, Member(new int[0][])));
        }

        [Theory]
        [InlineData(V, 1, FilterMatch.NotEqual)]
        public void ArrayIndexMatchingOfOneIndex(int search, int candidate, FilterMatch expected)
        {
            // With V as the search index and 1 as the candidate the result must be NotEqual,
            // unlike the FilteredEqual case where V sits on the candidate side.
            Assert.Equal(expected, new XRefArrayIndexMatching().GetIndexMatch(new[] { new[] { search } }, new[] { new[] { candidate } }));
        }

        [Fact]
        public void ArrayIndexMatchingKeepsANotEqualOfAnEarlierMember()
        {
            // The first member pair yields NotEqual as in the single-index case, and the later
            // pair with V on the candidate side must not overwrite it.
            Assert.Equal(FilterMatch.NotEqual, new XRefArrayIndexMatching().GetIndexMatch(new[] { new[] { V }, new[] { 3 } }, new[] { new[] { 1 }, new[] { V } }));
        }

        /// <summary>
        /// Every member built here carries the same member id path 7, 9, so only the index binary
        /// differs between search and candidate.
        /// </summary>
        private static IXRefHierarchyObject Member(int[][] indices) =>
            new PlainHierarchyObject(default, null, null, LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(new uint[] { 7, 9 })), Binary.Empty,
                Binary.Empty, IndexReferenceConverter.ToBinary(indices, new List<RefSign>()));

        [Fact]
        public void XRefStringBuilderBuildsAccessPathTexts()
        {
            // As the expected text shows, the arguments are the unit prefix, the unit-to-root
            // separator, the separator before each access, the reference sign text and the
            // separator before the usage kind.
            var builder = new XRefStringBuilder("@", " / ", "\\", "^", " \u25B6 ");
            builder.SetUnitName("Unit 1", XRefStringBuilder.Quote.OnSpecialCharacter);
            builder.SetRootName("Motor DB", XRefStringBuilder.Quote.OnSpecialCharacter);
            // OnSpecialCharacter quotes the names with spaces while x stays bare, and Postfix puts
            // the sign after the indices.
            builder.AddAccess(new XRefStringBuilder.AccessPart { Name = "arr", Indices = "[1,*]", RefSign = RefSign.Postfix }, XRefStringBuilder.Quote.Never);
            builder.AddAccess(new XRefStringBuilder.AccessPart { Name = "x" }, XRefStringBuilder.Quote.OnSpecialCharacter);
            builder.SetUsageKind("Decl");
            Assert.Equal("@\"Unit 1\" / \"Motor DB\"\\arr[1,*]^\\x \u25B6 Decl", builder.ToString());

            var plain = new XRefStringBuilder("", "/", ".", "^", " > ");
            plain.AddAccess(new XRefStringBuilder.AccessPart { Name = "a", Indices = "[2]", RefSign = RefSign.Infix }, XRefStringBuilder.Quote.Never);
            plain.AddAccess(new XRefStringBuilder.AccessPart { Name = "b" }, XRefStringBuilder.Quote.Never);
            plain.SetUsageKind(UsageKind.Read);
            // Without unit or root the text starts at the first access, Infix puts the sign
            // between name and indices, and UsageKind.Read adds no suffix.
            Assert.Equal("a^[2].b", plain.ToString());
        }

        [Theory]
        [InlineData(eKnowHowProtectionType.KnowHowProtection, false, true)]
        [InlineData(eKnowHowProtectionType.KnowHowProtection, true, false)]
        [InlineData(eKnowHowProtectionType.None, false, false)]
        public void KhpMatchingHidesOnlyLockedProtectedBlocks(eKnowHowProtectionType protection, bool unlocked, bool expected)
        {
            // Only a know-how-protected block that is not unlocked counts as protected and locked.
            var block = ProtectedBlock(protection, unlocked);
            Assert.Equal(expected, KhpMatching.Instance.IsBlockKnowHowProtectedAndLocked(block));

            IXRefResultMatching matching = new XRefResultMatching(KhpMatching.Instance);
            var source = new PlainHierarchyObject(default, block, block, Binary.Empty, Binary.Empty, Binary.Empty, Binary.Empty);
            // Label and FB member relations from such a block must not match, while a Tag relation
            // matches in every row.
            Assert.Equal(!expected, matching.IsRelationMatching(source, Typed(SPLXRefObjectType.iecpl_s7_label), null));
            Assert.Equal(!expected, matching.IsRelationMatching(source, Typed(SPLXRefObjectType.iecpl_s7_fb_member), null));
            Assert.True(matching.IsRelationMatching(source, Typed(SPLXRefObjectType.Tag), null));
        }

        /// <summary>
        /// Only the object type is set; the other slots stay null or empty.
        /// </summary>
        private static IXRefHierarchyObject Typed(SPLXRefObjectType type) =>
            new PlainHierarchyObject((XRefObjectType)type, null, null, Binary.Empty, Binary.Empty, Binary.Empty, Binary.Empty);

        /// <summary>
        /// Builds a core object named FB1 carrying the given protection attribute, with an IBlock
        /// service whose protection service reports the unlocked flag.
        /// </summary>
        private static ICoreObject ProtectedBlock(eKnowHowProtectionType protection, bool unlocked)
        {
            var block = new CoreObject("Siemens.Welrator.Lang.Model.Blocks.CodeBlockData", "FB1");
            block.With<ICoreAttributes>(new CoreAttributes { Name = "FB1", Protection = protection });
            return block.AddService<IBlock>(new Block(block, BlockClass.FB).AddService<IIecplObjectProtection>(new Protection { IsUnlocked = unlocked }));
        }

        /// <summary>
        /// Minimal protection service whose unlocked state each row sets.
        /// </summary>
        private sealed class Protection : IIecplObjectProtection
        {
            public bool IsUnlocked { get; set; }
        }
    }
}
