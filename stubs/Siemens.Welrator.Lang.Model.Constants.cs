// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.Model.Constants.
namespace Siemens.Welrator.Lang.Model.Constants
{
    /// <summary>Programming languages of blocks and networks.</summary>
    public enum ProgrammingLanguage
    {
        Undefined = 0, LAD, FBD, STL, SCL, GRAPH, CFC, DB, UDT
    }
}
