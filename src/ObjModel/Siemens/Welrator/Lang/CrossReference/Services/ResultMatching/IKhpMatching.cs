/*
 * Declares one check that tells whether a core block is know-how protected and locked.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.CrossReference.Services.ResultMatching
{
  internal interface IKhpMatching
  {
    bool IsBlockKnowHowProtectedAndLocked( ICoreObject coreBlock );
  }
}
