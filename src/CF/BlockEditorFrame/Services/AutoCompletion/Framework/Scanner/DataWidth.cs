/*
 * Lists data widths, each marked with its letter, and None for no width.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Scanner
{
  internal enum DataWidth
  {
    None,
    Byte, // B
    Word, // W
    DoubleWord, // D
  }
}
