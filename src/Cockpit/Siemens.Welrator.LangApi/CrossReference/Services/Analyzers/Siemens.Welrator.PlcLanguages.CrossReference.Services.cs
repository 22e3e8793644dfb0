// The namespace of the PLC languages' XRef services; the analyzers here import it and use none of its types.
namespace Siemens.Welrator.PlcLanguages.CrossReference.Services
{
}
