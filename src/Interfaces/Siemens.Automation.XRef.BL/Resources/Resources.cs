namespace Siemens.Welrator.Lang.CrossReference.Resources
{
	/// <summary>
	/// The component's images. Images are blank placeholders: each is known by its name only, nothing draws them.
	/// </summary>
	internal class Resources
	{
		internal Resources()
		{
		}

		/// <summary>Program block of the safety program.</summary>
		internal static object ICO_IECPL_F_ProgramBlock => "ICO_IECPL_F_ProgramBlock";

		/// <summary>Program block.</summary>
		internal static object ICO_IECPL_ProgramBlock => "ICO_IECPL_ProgramBlock";

		/// <summary>Member of a block interface.</summary>
		internal static object ico_iecpl_elementInterface => "ico_iecpl_elementInterface";

		/// <summary>Jump label of the safety program.</summary>
		internal static object ICO_IECPL_F_TcLabel => "ICO_IECPL_F_TcLabel";

		/// <summary>Jump label.</summary>
		internal static object ico_iecpl_tclabel => "ico_iecpl_tclabel";

		/// <summary>PLC tag.</summary>
		internal static object ICO_PE_Tag => "ICO_PE_Tag";
	}
}
