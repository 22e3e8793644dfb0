// Namespaces of this component that the data source imports; they hold no types of this build.

namespace Siemens.Welrator.Lang.CrossReference.Services.Logging
{
}

namespace Siemens.Welrator.Lang.CrossReference.Services.UsageCollector
{
}
