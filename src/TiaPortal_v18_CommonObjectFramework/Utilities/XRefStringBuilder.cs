/*
 * Assembles a cross reference display text from an optional prefix, unit name, root name, a list
 * of access parts and an optional usage kind text. The separators and the reference character are
 * fixed in the constructor. Callers then set the names and add access parts in the order they
 * should appear, and finally call ToMultilingualText or ToString. Each name goes through a
 * caller-supplied predicate that decides whether StringUtils.QuoteString wraps it, and the nested
 * Quote class offers ready-made predicates. The access path list only grows, so every AddAccess
 * call adds one more segment.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JetBrains.Annotations;
using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.Utilities
{
    /// <summary>
    /// Builds the display text of a cross reference access path.
    /// </summary>
    internal class XRefStringBuilder
    {
        private readonly string m_Prefix;
        private readonly string m_UnitSeparator;
        private readonly string m_PathSeparator;
        private readonly string m_RefChar;
        private readonly string m_UsageSeparator;
        private string m_UnitName;
        private string m_RootName;
        private MultilingualText m_UsageKind;
        /// <summary>
        /// Holds each access part already formatted as text, in call order, and joined with the
        /// path separator only when the result is built.
        /// </summary>
        private readonly IList<string> m_AccessPath = new List<string>();

        public XRefStringBuilder( string prefix, string unitSeparator, string pathSeparator, string refChar, string usageSeparator )
        {
            m_Prefix = prefix;
            m_UnitSeparator = unitSeparator;
            m_PathSeparator = pathSeparator;
            m_RefChar = refChar;
            m_UsageSeparator = usageSeparator;
        }

        /// <summary>
        /// Sets the name of the unit.
        /// </summary>
        public void SetUnitName( string name, Func<string, bool> quoteNameFunc )
        {
            m_UnitName = ApplyQuoting( name, quoteNameFunc );
        }

        /// <summary>
        /// Sets the name of the root element.
        /// </summary>
        public void SetRootName( string name, Func<string, bool> quoteNameFunc )
        {
            m_RootName = ApplyQuoting( name, quoteNameFunc );
        }

        /// <summary>
        /// Adds a part to the access path.
        /// </summary>
        public void AddAccess( AccessPart part, Func<string, bool> quoteNameFunc )
        {
            var builder = new StringBuilder();
            string quotedName = ApplyQuoting( part.Name, quoteNameFunc );
            builder.Append( quotedName );
            // Infix and Prefix put the reference character right after the name and before the
            // indices, while Postfix puts it after the indices; any other RefSign adds none.
            // Example: name "a", indices "[1]", refChar "^" gives "a^[1]" for Prefix and "a[1]^"
            // for Postfix.
            if ( part.RefSign == IecplXRefSupportUtil.RefSign.Infix || part.RefSign == IecplXRefSupportUtil.RefSign.Prefix )
            {
                builder.Append( m_RefChar );
            }
            if ( !string.IsNullOrEmpty( part.Indices ) )
            {
                builder.Append( part.Indices );
            }
            if ( part.RefSign == IecplXRefSupportUtil.RefSign.Postfix )
            {
                builder.Append( m_RefChar );
            }
            m_AccessPath.Add( builder.ToString() );
        }

        /// <summary>
        /// Sets the usage kind text from the given usage kind.
        /// </summary>
        public void SetUsageKind( UsageKind usageKind )
        {
            // The resource key is formed from the enum value's name, so each usage kind needs a
            // matching "AccessKindLocationMap_" entry in DisplayInformationResources.
            m_UsageKind = MultilingualTextFactory.CreateResourceBased( "AccessKindLocationMap_" + usageKind, typeof( DisplayInformationResources ) );
        }

        /// <summary>
        /// Sets the usage kind text.
        /// </summary>
        public void SetUsageKind( MultilingualText usageKindText )
        {
            m_UsageKind = usageKindText;
        }

        /// <summary>
        /// Builds the resulting text.
        /// </summary>
        public MultilingualText ToMultilingualText()
        {
            var builder = new StringBuilder();
            if ( !string.IsNullOrEmpty( m_Prefix ) )
            {
                builder.Append( m_Prefix );
            }
            // The unit separator is written only together with a non-empty unit name, so an empty
            // unit leaves no stray separator at the start.
            if ( !string.IsNullOrEmpty( m_UnitName ) )
            {
                builder.Append( m_UnitName ).Append( m_UnitSeparator );
            }
            if ( !string.IsNullOrEmpty( m_RootName ) )
            {
                builder.Append( m_RootName );
            }
            foreach ( string access in m_AccessPath )
            {
                // A path separator goes before an access part only when text is already present,
                // so with no prefix, unit or root the first part starts the text. Example: unit
                // "U", unitSep ":", root "R", pathSep ".", parts "a" and "b" give "U:R.a.b".
                if ( builder.Length > 0 )
                {
                    builder.Append( m_PathSeparator );
                }
                builder.Append( access );
            }
            // A null usage kind, or one whose text is empty, yields plain string-based text
            // without the usage separator. Otherwise the separator is appended and the usage kind
            // is concatenated as multilingual text, so that part stays language dependent.
            if ( ReferenceEquals( m_UsageKind, null ) || string.IsNullOrEmpty( m_UsageKind.ToString() ) )
            {
                return MultilingualTextFactory.CreateStringBased( builder.ToString() );
            }
            builder.Append( m_UsageSeparator );
            return MultilingualTextFactory.Concat( builder.ToString(), m_UsageKind );
        }

        public override string ToString()
        {
            return ToMultilingualText().ToString();
        }

        private static string ApplyQuoting( string input, Func<string, bool> quoteFunc )
        {
            // The predicate sees the unquoted name, and only a true result wraps it through
            // StringUtils.QuoteString.
            if ( quoteFunc( input ) )
            {
                return StringUtils.QuoteString( input );
            }
            return input;
        }

        /// <summary>
        /// Predefined quoting strategies.
        /// </summary>
        public static class Quote
        {
            public static bool Never( string input )
            {
                return false;
            }

            public static bool Always( string input )
            {
                return true;
            }

            /// <summary>
            /// Quotes only names that StringUtils.HasSpecialCharacter flags. Like Never and Always,
            /// it matches Func&lt;string, bool&gt;, so it can be passed as a method group to the
            /// Set and Add methods.
            /// </summary>
            public static bool OnSpecialCharacter( string input )
            {
                return StringUtils.HasSpecialCharacter( input );
            }
        }

        /// <summary>
        /// A single part of an access path.
        /// </summary>
        public struct AccessPart
        {
            /// <summary>
            /// Name is passed through the quoting predicate in AddAccess, while Indices is appended
            /// verbatim and skipped when null or empty.
            /// </summary>
            [NotNull]
            public string Name { get; set; }

            public IecplXRefSupportUtil.RefSign RefSign { get; set; }

            [CanBeNull]
            public string Indices { get; set; }
        }
    }
}
