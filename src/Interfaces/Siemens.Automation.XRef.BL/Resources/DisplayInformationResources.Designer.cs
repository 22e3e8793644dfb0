using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Siemens.Welrator.Lang.CrossReference.Resources
{
	[CompilerGenerated]
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal class DisplayInformationResources
	{
		internal DisplayInformationResources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (DisplayInformationResources.resourceMan == null)
				{
					DisplayInformationResources.resourceMan = new ResourceManager("Siemens.Welrator.Lang.CrossReference.Resources.DisplayInformationResources", typeof(DisplayInformationResources).Assembly);
				}
				return DisplayInformationResources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return DisplayInformationResources.resourceCulture;
			}
			set
			{
				DisplayInformationResources.resourceCulture = value;
			}
		}

		internal static string AccessKind_Actions
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Actions", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_ArrayBoundary
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_ArrayBoundary", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Call
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Call", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_CC
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_CC", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_CreateReference
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_CreateReference", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_CreateReferenceAndSymbol
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_CreateReferenceAndSymbol", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Declaration
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Declaration", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_DefaultValue
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_DefaultValue", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Definition
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Definition", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Force
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Force", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_InstanceAlarm
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_InstanceAlarm", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_InstanceAndSymbol
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_InstanceAndSymbol", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_InstanceDB
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_InstanceDB", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Instruction
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Instruction", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Interface
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Interface", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Interlock
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Interlock", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Jump
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Jump", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Modify
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Modify", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Monitor
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Monitor", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Multiinstance
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Multiinstance", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_MultiinstanceAndSymbol
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_MultiinstanceAndSymbol", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_None
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_None", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Open
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Open", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Parameterinstance
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Parameterinstance", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_ParameterinstanceAndSymbol
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_ParameterinstanceAndSymbol", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Pheripherie
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Pheripherie", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Pointer
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Pointer", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_ProDiagSupervision
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_ProDiagSupervision", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Read
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Read", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_ReadAndSymbol
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_ReadAndSymbol", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_ReadWriteAndSymbol
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_ReadWriteAndSymbol", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_RW
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_RW", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_StringLength
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_StringLength", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Supervision
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Supervision", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Transition
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Transition", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_TypeAlarm
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_TypeAlarm", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_UC
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_UC", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Unknown
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Unknown", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_Write
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_Write", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKind_WriteAndSymbol
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKind_WriteAndSymbol", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKindLocationMap_ArrayBoundary
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKindLocationMap_ArrayBoundary", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKindLocationMap_Declaration
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKindLocationMap_Declaration", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKindLocationMap_DefaultValue
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKindLocationMap_DefaultValue", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKindLocationMap_InstanceAlarm
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKindLocationMap_InstanceAlarm", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKindLocationMap_Multiinstance
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKindLocationMap_Multiinstance", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKindLocationMap_Parameterinstance
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKindLocationMap_Parameterinstance", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKindLocationMap_StringLength
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKindLocationMap_StringLength", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string AccessKindLocationMap_TypeAlarm
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("AccessKindLocationMap_TypeAlarm", DisplayInformationResources.resourceCulture);
			}
		}

		internal static Icon ico_iecpl_global_db_member
		{
			get
			{
				return (Icon)DisplayInformationResources.ResourceManager.GetObject("ico_iecpl_global_db_member", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string NetworkAbbr
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("NetworkAbbr", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string TypeInstanceReference
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("TypeInstanceReference", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string TypeNameLabel
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("TypeNameLabel", DisplayInformationResources.resourceCulture);
			}
		}

		internal static string UnexpectedResultRecreateDatabase
		{
			get
			{
				return DisplayInformationResources.ResourceManager.GetString("UnexpectedResultRecreateDatabase", DisplayInformationResources.resourceCulture);
			}
		}

		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;
	}
}
