// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.Model.Libraries.
namespace Siemens.Welrator.Lang.Model.Libraries
{
    /// <summary>The type of a version of a PLC data type in a library.</summary>
    public static class UserTypeDataByCopyVersionObject
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Libraries.UserTypeDataByCopyVersionObject";
    }
}
