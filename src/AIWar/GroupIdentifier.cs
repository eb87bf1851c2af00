/*
 * Assigns small integer keys to groups of foreground objects. Objects share a group when they have
 * the same far-zoom image name, the same niche text when that text is unique (or none when it is
 * not), and the same invisible planetary summary group. The static constructor reserves keys 0 to
 * 9 for control groups and 10 for unknown cloaked ships, so groups found later start at 11.
 * GetGroupIdentifier returns the first existing group that matches or creates a new one. Keys come
 * from one static counter, so each key equals its group's index in Instances.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    public class GroupIdentifier
    {
        public const int UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER = 10;
        readonly int PrimaryKey;

        static int nextPrimaryKey = 0;


        public const int MAXIMUM_POSSIBLE_DISTINCT_GROUP_IDENTIFIERS = 868;

        /// <summary>
        /// Static field initializers, including Instances and nextPrimaryKey, run before this body
        /// whatever their textual order, so the list exists and the counter starts at 0 here. The
        /// reserved groups must be created in this order for the constructor checks to pass.
        /// </summary>
        static GroupIdentifier()
        {
            for (int i = 0; i < UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER; i++)
            {
                Instances.Add(new GroupIdentifier(i));
            }
            Instances.Add(new GroupIdentifier(true));
        }

        readonly string FarZoomImageName, NicheTextIfUnique, InvisiblePlanetarySummaryGroup;

        static List<GroupIdentifier> Instances = new List<GroupIdentifier>();

        /// <summary>
        /// Linear search in creation order where the first match wins, so the reserved groups are
        /// checked before any others.
        /// </summary>
        public static int GetGroupIdentifier(ForegroundObject obj)
        {
            for (int i = 0; i < Instances.Count; i++)
            {
                if (Instances[i].Matches(obj)) return Instances[i].PrimaryKey;
            }
            Instances.Add(new GroupIdentifier(obj));
            return Instances[Instances.Count - 1].PrimaryKey;
        }

        public static int HighestExistingIdentifier
        {
            get
            {
                // The counter is one past the last key handed out, so after static setup this
                // returns 10.
                return nextPrimaryKey - 1;
            }
        }

        private GroupIdentifier(ForegroundObject obj)
        {
            this.PrimaryKey = nextPrimaryKey;
            nextPrimaryKey++;
            FarZoomImageName = obj.Animator.FarZoomImageName;
            if (obj.UnitData.NicheTextIsUnique)
            {
                NicheTextIfUnique = obj.UnitData.NicheText;
            }
            else
            {
                NicheTextIfUnique = null;
            }
            InvisiblePlanetarySummaryGroup = obj.UnitData.InvisiblePlanetarySummaryGroup;
        }

        private GroupIdentifier(bool IsUnknownCloakedGroup)
        {
            // This constructor is valid only for the eleventh instance, created right after the
            // ten control groups.
            if (nextPrimaryKey != UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER) throw new Exception("Unknown Cloaked Ship Group initialized at wrong time");
            this.PrimaryKey = UNKNOWN_CLOAKED_SHIP_GROUP_IDENTIFIER;
            nextPrimaryKey++;
            FarZoomImageName = "";
            NicheTextIfUnique = null;
            InvisiblePlanetarySummaryGroup = null;
        }

        private GroupIdentifier(int ControlGroupNumber)
        {
            // Control groups may only be created while the counter is below 10. The static
            // constructor passes the counter's current value, so PrimaryKey and the counter stay
            // in step.
            if (nextPrimaryKey > 9) throw new Exception("Control group initialized at wrong time");
            this.PrimaryKey = ControlGroupNumber;
            nextPrimaryKey++;
            FarZoomImageName = "";
            NicheTextIfUnique = null;
            InvisiblePlanetarySummaryGroup = null;
        }

        private bool Matches(ForegroundObject obj)
        {
            if (FarZoomImageName == obj.Animator.FarZoomImageName
             && ((obj.UnitData.NicheTextIsUnique == false && NicheTextIfUnique == null)
                 || (obj.UnitData.NicheTextIsUnique == true && NicheTextIfUnique == obj.UnitData.NicheText))
             && InvisiblePlanetarySummaryGroup == obj.UnitData.InvisiblePlanetarySummaryGroup)
            {
                return true;
            }
            return false;
        }
    }
}
