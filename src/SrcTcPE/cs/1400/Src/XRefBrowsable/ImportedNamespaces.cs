// Namespaces of earlier versions of this component that files still import.

namespace Siemens.Welrator.PlcLanguages.CrossReference.Utilities.EAM
{
}

namespace Siemens.Welrator.PlcLanguages.CrossReference.Fbd
{
}
