using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
	/// <summary>
	/// Navigation to members of block interfaces.
	/// </summary>
	internal static class MemberLocationNavigatorExtensions
	{
		/// <summary>
		/// A navigator that opens the member's block at the member, showing the given property.
		/// </summary>
		public static ILocationNavigator CreateLocationNavigator(this IMember member, MemberProperty property)
		{
			if (member == null)
			{
				return null;
			}

			var arguments = new NameObjectCollection();
			arguments.Add("MemberPath", member.AccessPath.ToString());
			arguments.Add("MemberProperty", property.ToString());
			ICoreObject block = member.MemberView?.Block;
			return StandardLocationNavigator.Create(new StandardLocationNavigatorData
			{
				CommandId = "Application.EditObject",
				CommandObjects = block == null ? new ICoreObject[0] : new[] { block },
				CommandArguments = arguments,
				ForwardNavigator = null,
				LocationText = member.AccessPath.ToString()
			});
		}
	}
}

namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable.LocationNavigator
{
}
