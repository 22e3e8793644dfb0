// The namespace of the usage handling; the analyzers here import it and use none of its types.
namespace Siemens.Welrator.Lang.CrossReference.UsageHandling
{
}
