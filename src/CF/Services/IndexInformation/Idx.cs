/*
 * Defines processing stages, a flag set of variable positions and a version. Each VarPosition is a
 * distinct bit, so positions combine, for example P1 | P3 = 5.
 */
using System;

namespace Siemens.Welrator.Lang.CrossReference.Services.IndexInformation
{
  internal enum Stages
  {
    StageFix,
    StageVar,
    StageIndices
  }

  [Flags]
  internal enum VarPosition
  {
    None = 0,
    P1 = 1,
    P2 = 2,
    P3 = 4,
    P4 = 8,
    P5 = 16,
    P6 = 32
  }

  internal enum IdxVersion
  {
    V1,
    V2
  }
}
