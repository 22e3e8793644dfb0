// Namespaces of this component that the bulk handler imports; they hold no types of this build.

namespace Siemens.Welrator.PlcLanguages.CrossReference.USYS
{
}

namespace Siemens.Welrator.PlcLanguages.CrossReference.USYS.TagInstanceXRef
{
}

namespace Siemens.Welrator.PlcLanguages.CrossReference.USYS.XrefModel
{
}

namespace Siemens.Welrator.PlcLanguages.CrossReference.USYS.XrefModelProvider
{
}
