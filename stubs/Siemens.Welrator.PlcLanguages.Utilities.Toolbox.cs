// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Utilities.Toolbox.
using System;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel.StandardElements;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    /// <summary>Base of the lightweight DLCs.</summary>
    public abstract class DlcBase : AbstractDlc
    {
    }

    /// <summary>Lookups on core objects of the PLC languages.</summary>
    public static class CoreExtensions
    {
        /// <summary>Subtype of the program-blocks folder below a target.</summary>
        public const string ProgramBlocksFolderSubtype = "ProgramBlocksFolder";

        /// <summary>Attribute set that marks a target on which the PLC languages are switched off.</summary>
        public const string IecplDisabledSubtype = "IecplDisabled";

        /// <summary>True if the PLC languages are switched off on the target (its subtype says so).</summary>
        public static bool IsIECPLDisabled(this ICoreObject target) => target?.GetCoreAttributes().Subtype == IecplDisabledSubtype;

        /// <summary>The program-blocks folder of a target: the child of subtype "ProgramBlocksFolder".</summary>
        public static IProgramBlocksFolder GetProgramBlocksFolder(this ICoreObject target) =>
            target?.Children.FirstOrDefault(c => c.GetCoreAttributes().Subtype == ProgramBlocksFolderSubtype) as IProgramBlocksFolder;

        /// <summary>The first object linked by the relation whose subtype is <paramref name="subtype"/>.</summary>
        public static ICoreObject FindBySubType(this ICoreObject coreObject, RelationId relation, string subtype) =>
            coreObject?.EnumerateLinkedObjects(relation, false).FirstOrDefault(c => c.GetCoreAttributes().Subtype == subtype);

        /// <summary>True if the object is a failsafe (F-) object; its subtype starts with "F_".</summary>
        public static bool IsFailsafeObject(this ICoreObject coreObject) =>
            (coreObject?.GetCoreAttributes().Subtype ?? string.Empty).StartsWith("F_", StringComparison.Ordinal);

        public static bool IsCodeBlockData(this ICoreObject coreObject) => coreObject.IsTypeOf(CodeBlockData.FullName);

        public static bool IsDataBlockData(this ICoreObject coreObject) => coreObject.IsTypeOf(DataBlockData.FullName);

        /// <summary>A service of the provider; none for none.</summary>
        public static T GetService<T>(this IServiceProvider serviceProvider) where T : class =>
            Siemens.Automation.Basics.Extensions.ServiceProviderExtensions.GetService<T>(serviceProvider);
    }
}
