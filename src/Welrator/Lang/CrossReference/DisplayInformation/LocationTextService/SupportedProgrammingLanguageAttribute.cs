/*
 * Marks a location text provider class with a programming language it serves. AllowMultiple lets
 * one class carry several of these. GetEnum returns the stored language as an Enum.
 */
using System;
using Siemens.Welrator.Lang.Model.Constants;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Names a programming language that a location text provider serves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class SupportedProgrammingLanguageAttribute : EnumerableIdentityAttribute
    {
        private readonly ProgrammingLanguage m_Language;

        public SupportedProgrammingLanguageAttribute(ProgrammingLanguage language)
        {
            m_Language = language;
        }

        public override Enum GetEnum()
        {
            return m_Language;
        }
    }
}
