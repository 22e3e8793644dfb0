// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.PlcLibrary.DOLExternal.
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    /// <summary>Name and version of a library element.</summary>
    public interface IPlcLibraryInfo
    {
        string DisplayName { get; }
        Version Version { get; }
    }

    /// <summary>An instruction of the PLC library.</summary>
    public interface IPlcLibInstruction
    {
        MultilingualText ToolTip { get; }
        bool IsSafetyInstruction { get; }
    }

    public class PlcLibInstruction : IPlcLibInstruction, IPlcLibraryInfo
    {
        public string DisplayName { get; set; }
        public Version Version { get; set; }
        public MultilingualText ToolTip { get; set; } = string.Empty;
        public bool IsSafetyInstruction { get; set; }
    }

    /// <summary>The PLC library of a target.</summary>
    public interface IPlcLibrary
    {
        IPlcLibInstruction Find(ICoreObject libraryObject);
    }

    /// <summary>Instructions kept by the proxy object that stands for them in the program.</summary>
    public class InstructionLibrary : IPlcLibrary
    {
        private readonly Dictionary<ICoreObject, IPlcLibInstruction> m_Instructions = new Dictionary<ICoreObject, IPlcLibInstruction>();
        public InstructionLibrary Add(ICoreObject proxy, IPlcLibInstruction instruction) { m_Instructions[proxy] = instruction; return this; }
        public IPlcLibInstruction Find(ICoreObject libraryObject) => libraryObject != null && m_Instructions.TryGetValue(libraryObject, out var i) ? i : null;
    }

    /// <summary>Looks an instruction up by the object that stands for it.</summary>
    public class LookupByLibObject
    {
        public LookupByLibObject(ICoreObject libraryObject) { LibraryObject = libraryObject; }
        public ICoreObject LibraryObject { get; }
    }

    public static class PlcLibUtilities
    {
        public static IPlcLibInstruction LookupInstruction(IPlcLibrary library, LookupByLibObject lookup, object options) =>
            library?.Find(lookup?.LibraryObject);
    }
}
