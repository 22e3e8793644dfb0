// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.PlcLibrary.DOLExternal.
using System;
using System.Collections.Generic;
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
        object ToolTip { get; }
        bool IsSafetyInstruction { get; }
    }

    /// <summary>Looks an instruction up by the proxy object in the program.</summary>
    public class LookupByLibObject
    {
        public LookupByLibObject(ICoreObject libObject) { LibObject = libObject; }
        public ICoreObject LibObject { get; }
    }

    /// <summary>The stand-in's library instruction.</summary>
    public class PlcLibInstruction : IPlcLibInstruction, IPlcLibraryInfo
    {
        public PlcLibInstruction(string displayName, Version version, string toolTip = "", bool isSafetyInstruction = false)
        {
            DisplayName = displayName;
            Version = version;
            ToolTip = toolTip;
            IsSafetyInstruction = isSafetyInstruction;
        }

        public string DisplayName { get; }
        public Version Version { get; }
        public object ToolTip { get; }
        public bool IsSafetyInstruction { get; }
    }

    /// <summary>The stand-in's PLC library: instructions by their proxy objects.</summary>
    public class PlcLibrary
    {
        public Dictionary<ICoreObject, IPlcLibInstruction> Instructions { get; } = new Dictionary<ICoreObject, IPlcLibInstruction>();
    }

    public static class PlcLibUtilities
    {
        /// <summary>The instruction of the library that the proxy stands for, or null.</summary>
        public static IPlcLibInstruction LookupInstruction(object library, LookupByLibObject lookup, object options) =>
            library is PlcLibrary plcLibrary && lookup?.LibObject != null && plcLibrary.Instructions.TryGetValue(lookup.LibObject, out var instruction)
                ? instruction
                : null;
    }
}
