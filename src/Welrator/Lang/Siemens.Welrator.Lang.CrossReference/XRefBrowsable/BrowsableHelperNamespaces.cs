// A namespace of this component that the browsable helper imports; it holds no types of this build.

namespace Siemens.Welrator.PlcLanguages.CrossReference.Utilities.EAM
{
}
