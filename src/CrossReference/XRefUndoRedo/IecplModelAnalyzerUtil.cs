/*
 * Helpers shared by the model analyzers. LogNotification formats a description of a handled model
 * notification and hands it to the performance-trace service loaded through the object's working
 * context. IsIpiContext tests the target type of an object. Tracing only happens when the service
 * has performance logging enabled and a debugger is attached.
 */
using System;
using System.Diagnostics;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Notification;
    using PlcLanguages.CrossReference;
    using PlcLanguages.Utilities;
    using PlcLanguages.Utilities.Toolbox;

    internal static class IecplModelAnalyzerUtil
    {
        #region LoadXRefPerformanceTraceService
        /// <summary>
        /// Resolves the trace service through the DLC manager of the object's working context;
        /// ThrowOnError.Throw makes a failed load raise an error rather than return null.
        /// </summary>
        private static IIECPL_XRefPerformanceTrace LoadXRefPerformanceTraceService(ICoreObject coreObj)
        {
            if (coreObj == null)
                throw new ArgumentNullException("coreObj");

            return
                coreObj.GetWorkingContext().DlcManager.LoadByDlcId<IIECPL_XRefPerformanceTrace>(
                    DlcIds.Iecpl.CrossRef.IecplMenuPerformanceTrace, ThrowOnError.Throw);
        }
        #endregion
        #region LogNotification
        public static void LogNotification(object caller, ICoreObject modifiedObject,
            IObjectChanges changes, NotificationType notificationType, bool wasHandled)
        {
            // Null objects and unhandled notifications are never logged, and these checks come
            // before the service load, so such calls do no further work.
            if (modifiedObject == null) return;
            if (!wasHandled) return;

            IIECPL_XRefPerformanceTrace trace = LoadXRefPerformanceTraceService(modifiedObject);
            // Both conditions must hold; without an attached debugger no text is built, even when
            // logging is enabled.
            if (!trace.EnableCrossReferencePerformanceLogging || !Debugger.IsAttached) return;

            string text = wasHandled ? "(WasHandled)" : "(NotHandled)";
            string modifiedObjectDescription = modifiedObject != null ? "<" + ((ICoreAttributes)modifiedObject.GetAttributeSet(typeof(ICoreAttributes))).Name + ">" : "";
            // Example: an AfterRead on an object named B with only links changed gives
            // "(WasHandled)AfterRead operation on <B> :IsLinksChanged|. Changed links:" followed
            // by one line per link.
            text += notificationType + " operation on "+modifiedObjectDescription+" :";
            if (modifiedObject.IsTRef)
                text += "TREF|";
            if (changes.IsChanged)
                text += "IsChanged|";
            if (changes.IsCreated)
                text += "IsCreated|";
            if (changes.IsDeleted)
                text += "IsDeleted|";
            if (changes.IsLinksChanged)
                text += "IsLinksChanged|";
            if (changes.IsAttributesChanged)
                text += "IsAttributesChanged|";
            if (changes.IsLinksChanged)
            {
                text += ". Changed links:\r\n";
                // Each changed link adds a line starting with "  +++ " that holds the Added or
                // Removed flags, a TREF marker when the destination is a TRef, the destination
                // name in angle brackets and the relation name.
                foreach (ILinkChange lc in changes.GetChangedLinks())
                {
                    text += "  +++ ";
                    if (lc.IsAdded)
                        text += "Added|";
                    if (lc.IsRemoved)
                        text += "Removed|";
                    if (lc.LinkDestination != null && lc.LinkDestination.IsTRef)
                        text += "TREF|";

                    string destinationDescription = lc.LinkDestination != null ? "<" + ((ICoreAttributes)lc.LinkDestination.GetAttributeSet(typeof(ICoreAttributes))).Name + ">" : "";
                    text += destinationDescription + ",";
                    text += "relation: "+lc.Relation.Name;
                    text += "\r\n";
                }
            }
            // The caller's runtime type name ends the entry.
            text += ", Called from : " + caller.GetType().Name;
            trace.AddPerformanceTrace(text, modifiedObject);
        }
        #endregion
        #region IsIpiContext
        /// <summary>
        /// Compares the object's target against a single type name given as a string.
        /// </summary>
        public static bool IsIpiContext(ICoreObject modifiedCoreObject)
        {
            if (modifiedCoreObject.GetTarget().IsTypeOf("Siemens.Welrator.HwConfiguration.IPI.Core.Model.IPIControllerTargetData"))
                return true;
            return false;
        }
        #endregion
    }
}
