/*
 * Lists the address areas an address can name, with None for no area.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Scanner
{
  internal enum AddressSection
  {
    None,
    Input,
    Output,
    Memory,
    Timer,
    Counter,
  }
}
