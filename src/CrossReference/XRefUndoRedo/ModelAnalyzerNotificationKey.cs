/*
 * Value key for the notification buffer. Two keys are equal when their objects are equal and their
 * change objects report the same five flags, or when both have no change object; the hash mixes
 * the same data, so equal keys hash alike.
 */
using System;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Notification;

    internal class ModelAnalyzerNotificationKey : IEquatable<ModelAnalyzerNotificationKey>
    {
        #region Properties
        public ICoreObject ModifiedObject { get; set; }
        public IObjectChanges ObjectChanges { get; set; }
        #endregion

        #region Equals - GetHashCode
        public override int GetHashCode()
        {
            // The seed is 177, and each present part is folded in as hash*45 + part, with bools
            // hashing as 1 or 0; with neither an object nor changes, the hash stays 177.
            int hash = 177;
            if (ModifiedObject != null)
                hash = hash*45 + ModifiedObject.GetHashCode();

            if (ObjectChanges != null)
            {
                hash = hash*45 + ObjectChanges.IsCreated.GetHashCode();
                hash = hash*45 + ObjectChanges.IsDeleted.GetHashCode();
                hash = hash*45 + ObjectChanges.IsChanged.GetHashCode();
                hash = hash*45 + ObjectChanges.IsLinksChanged.GetHashCode();
                hash = hash*45 + ObjectChanges.IsAttributesChanged.GetHashCode();
            }
            return hash;
        }

        public bool Equals(ModelAnalyzerNotificationKey obj)
        {
            // A null argument throws instead of returning false.
            if (obj == null)
                throw new ArgumentNullException("obj");

            return Equals(ModifiedObject, obj.ModifiedObject) && Flags(ObjectChanges) == Flags(obj.ObjectChanges);
        }

        /// <summary>
        /// Null changes map to a null tuple; two nulls compare equal, while a null and a tuple do
        /// not.
        /// </summary>
        private static (bool, bool, bool, bool, bool)? Flags(IObjectChanges changes)
        {
            if (changes == null)
                return null;
            return (changes.IsCreated, changes.IsDeleted, changes.IsChanged, changes.IsLinksChanged, changes.IsAttributesChanged);
        }
        #endregion
    }
}
