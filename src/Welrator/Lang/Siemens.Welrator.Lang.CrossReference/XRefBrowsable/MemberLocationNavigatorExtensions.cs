using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
	/// <summary>
	/// Navigators to members of block interfaces and data types.
	/// </summary>
	internal static class MemberLocationNavigatorExtensions
	{
		/// <summary>
		/// Navigator that opens the member's block at the member, which the editor finds by the given member property.
		/// </summary>
		public static ILocationNavigator CreateLocationNavigator(this IMember member, MemberProperty memberProperty)
		{
			// The argument carries the member's value of that property. It falls back to the
			// access path text when the container has no such property or its value is null.
			string propertyName = MemberUtilities.AsPropertyName(memberProperty);
			var arguments = new NameObjectCollection();
			arguments.Add(propertyName, member.GetPropertyContainer()[propertyName]?.PropertyValue ?? member.AccessPath.ToString());

			// The command object is null when the member has no member view. The location text
			// joins the access part names with Separator.Name.
			return StandardLocationNavigator.Create(new StandardLocationNavigatorData
			{
				CommandId = "Application.EditObject",
				CommandObjects = new[] { member.MemberView?.Block },
				CommandArguments = arguments,
				ForwardNavigator = null,
				LocationText = string.Join(Separator.Name, member.AccessPath.AccessParts.Select(part => part.Name))
			});
		}
	}
}

namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable.LocationNavigator
{
}
