// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Common.Toolbox.
using System;

namespace Siemens.Welrator.Common.Toolbox
{
    /// <summary>The value is never null.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>The value may be null.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }
}
