namespace Siemens.Welrator.Lang.CrossReference.Resources
{
	/// <summary>
	/// The component's images. Images are blank placeholders: each is known by its name only, nothing draws them.
	/// </summary>
	internal class Resources
	{
		/// <summary>Program block of the safety program.</summary>
		internal static object ICO_IECPL_F_ProgramBlock => "ICO_IECPL_F_ProgramBlock";
	}
}
