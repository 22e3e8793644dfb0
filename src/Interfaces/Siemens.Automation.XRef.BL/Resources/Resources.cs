namespace Siemens.Welrator.Lang.CrossReference.Resources
{
	/// <summary>
	/// The images of the XRef view; nothing draws them here, so each is a placeholder named after its resource.
	/// </summary>
	internal class Resources
	{
		/// <summary>The icon of failsafe program blocks.</summary>
		internal static object ICO_IECPL_F_ProgramBlock
		{
			get { return "ICO_IECPL_F_ProgramBlock"; }
		}
	}
}
