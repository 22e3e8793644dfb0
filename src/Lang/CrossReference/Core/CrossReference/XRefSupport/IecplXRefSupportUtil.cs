using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Helpers shared by the XRef supports.
    /// </summary>
    public static class IecplXRefSupportUtil
    {
        /// <summary>
        /// Reference sign of one member of an access path. The codec stores NonArray..ArraySlice in two bits;
        /// Prefix, Infix and Postfix are display signs.
        /// </summary>
        public enum RefSign
        {
            NonArray = 0,
            TopIndexNotNull = 1,
            BottomIndexNotNull = 2,
            ArraySlice = 3,
            Prefix = 4,
            Infix = 5,
            Postfix = 6
        }

        /// <summary>
        /// The XRef object type of a block by its block type; <see cref="SPLXRefObjectType.Unspecified"/> for other objects.
        /// </summary>
        public static SPLXRefObjectType GetSupportedXRefObjectType(this ICoreObject coreObject)
        {
            var blockSource = coreObject?.TryGetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;
            switch (blockSource?.BlockType)
            {
                case BlockType.OrganizationBlock:
                    return SPLXRefObjectType.OrganizationBlock;
                case BlockType.FunctionBlock:
                    return SPLXRefObjectType.FunctionBlock;
                case BlockType.Function:
                    return SPLXRefObjectType.Function;
                case BlockType.DataBlock:
                case BlockType.InstanceDataBlock:
                    return SPLXRefObjectType.DataBlock;
                case BlockType.UserDataType:
                    return SPLXRefObjectType.UserDataType;
                default:
                    return SPLXRefObjectType.Unspecified;
            }
        }
    }
}
