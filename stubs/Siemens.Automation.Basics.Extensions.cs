// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.Extensions.
namespace Siemens.Automation.Basics.Extensions
{
}
