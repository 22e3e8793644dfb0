namespace Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription
{
    /// <summary>
    /// The XRef object types of the PLC languages. Where a support is mapped under one name and its hierarchy objects
    /// carry another, or a row is written under one name and deleted or shown under another, the names have one value.
    /// </summary>
    public enum SPLXRefObjectType : short
    {
        Unspecified = 0,

        S7ControllerTarget = 1,
        ProgramBlocksFolder = 2,
        TagTable = 3,
        ControllerTagsFolder = TagTable,
        DataTypesFolder = 4,
        ControllerDataTypeFolder = DataTypesFolder,
        TechnologyObjectsFolder = 5,

        IecplCodeBlock = 10,
        OrganizationBlock = 11,
        IecplCodeBlockOB = OrganizationBlock,
        FunctionBlock = 12,
        IecplCodeBlockFB = FunctionBlock,
        SPLFB = FunctionBlock,
        Function = 13,
        IecplCodeBlockFC = Function,
        SPLFC = Function,
        IecplCodeBlockSFB = 14,
        IecplCodeBlockSFC = 15,

        DataBlock = 20,
        IecplDataBlock = DataBlock,
        SPLDB = DataBlock,
        ArrayDB = 21,
        TechnologyDataBlock = 22,
        TechnologicalDataBlock = TechnologyDataBlock,
        IecplTechnologyObjectDataBlock = TechnologyDataBlock,

        UserDataType = 30,
        IecplUserDataType = UserDataType,
        SPLDataType = UserDataType,
        UserDataTypeInstance = 31,
        IecplUserDataTypeVersion = 33,

        CodeBlockMember = 40,
        IecplCodeBlockMember = CodeBlockMember,
        iecpl_s7_fc_member = CodeBlockMember,
        iecpl_s7_fb_member = CodeBlockMember,
        InterfaceMember = CodeBlockMember,
        DataBlockMember = 41,
        IecplDataBlockMember = DataBlockMember,
        iecpl_s7_db_member = DataBlockMember,
        UserDataTypeMember = 42,
        IecplUserDataTypeMember = UserDataTypeMember,
        Interface = CodeBlockMember,
        BlockParameter = 44,

        Tag = 50,
        IecplPlcTag = Tag,
        SPLTag = Tag,
        SPLGlobalTag = DataBlockMember,
        UdtInstance = Tag,
        SPLStructTag = StructVariableReference,
        TagMember = 52,
        IecplPlcTagMember = TagMember,
        ConstantTag = 53,
        IecplPlcConstant = ConstantTag,
        SPLGlobalConstant = ConstantTag,
        SPLLocalConstant = Interface,

        Label = 60,
        IecplLabel = Label,
        iecpl_s7_label = Label,
        SPLLabel = Label,
        LabelAccess = Label,
        SharedTagsOrUdtOrConstant = Label,

        BlockInstruction = 70,
        IecplInstruction = BlockInstruction,
        BasicInstructionCall = BlockInstruction,
        SPLFunctionCall = BlockInstruction,

        // Reference types the rebuild writes for tag, constant and tag member accesses: they carry the types of the supports that show them.
        VariableReferenceAccess = ConstantTag,
        StructVariableReference = TagMember,
        BlockVariableReferenceAccess = Tag,
    }
}
