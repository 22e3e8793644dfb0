/*
 * Fixed separator strings for composing cross-reference path, name, unit and usage texts.
 */
namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
  internal static class Separator
  {
    public static string Path = "\\";
    public static string Name = ".";
    public static string Unit = " / ";
    public static string Usage = " ▶ ";
  }
}
