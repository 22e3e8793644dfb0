// A namespace of an earlier version of this component that the browsable provider imports; it holds no types of this build.

namespace Siemens.Welrator.PlcLanguages.CrossReference.Fbd
{
}
