/*
 * Holds the upgrade settings of one item: its names, group, type, current version and
 * compatibility code, and the newer versions and codes. Everything is set once in the constructor
 * and afterwards only read through getters. The lists and the map are stored as the references
 * passed in. The constructor also builds a RevisionAndCompatCode for the current state, and one
 * for each newer code that the code-to-version map can resolve.
 */
using System;
using System.Collections.Generic;

namespace QuataTro.Util
{
    public class UpgradableItemConfig
    {
        private string m_ItemName;
        private string m_ItemDisplayName;
        private string m_ItemGroupName;

        private string m_CurrentCompatCode;

        private Version m_CurrentVersion;
        private RevisionAndCompatCode m_Curr_RevisionAndCompatCode;

        // the following are NOT ordered.
        private List<string> m_NewerCompatCodes;
        private List<Version> m_NewerVersions;
        private Dictionary<string, Version> m_CompatCode_VersionMap;
        private List<RevisionAndCompatCode> m_Newer_RevisionAndCompatCodes;
        private UpgradableItemType m_ItemType;

        public RevisionAndCompatCode Current_RevisionAndCompatCode
        {
            get { return m_Curr_RevisionAndCompatCode; }
        }

        public List<RevisionAndCompatCode> Newer_RevisionAndCompatCodes
        {
            get { return m_Newer_RevisionAndCompatCodes; }
        }


        #region Constructor
        public string ItemName
        {
            get { return m_ItemName; }
        }

        public string ItemDisplayName
        {
            get { return m_ItemDisplayName; }
        }

        public string ItemGroupName
        {
            get { return m_ItemGroupName; }
        }

        public Version CurrentVersion
        {
            get { return m_CurrentVersion; }
        }

        public List<Version> NewerVersions
        {
            get { return m_NewerVersions; }
        }

        public UpgradableItemType ItemType
        {
            get { return m_ItemType; }
        }

        public UpgradableItemConfig(string itemName, string itemDisplayName, string itemGroupName,
            string currentCompatCode, Version currentVersion, List<string> newerCompatCodes, List<Version> newerVersions,
            Dictionary<string, Version> compatCode_VersionMap, UpgradableItemType itemType)
        {
            m_ItemName = itemName;
            m_ItemDisplayName = itemDisplayName;
            m_ItemGroupName = itemGroupName;

            m_CurrentCompatCode = currentCompatCode;
            m_CurrentVersion = currentVersion;
            m_NewerCompatCodes = newerCompatCodes;
            m_NewerVersions = newerVersions;

            m_CompatCode_VersionMap = compatCode_VersionMap;
            m_ItemType = itemType;
            // currentVersion must not be null, since building the display text calls its ToString.
            m_Curr_RevisionAndCompatCode = new RevisionAndCompatCode(currentVersion, currentCompatCode);

            // This runs only if both the newer-code list and the map are non-empty; otherwise
            // Newer_RevisionAndCompatCodes stays null rather than being an empty list.
            if (newerCompatCodes != null && newerCompatCodes.Count > 0 &&
                compatCode_VersionMap != null && compatCode_VersionMap.Count > 0)
            {
                foreach (string compatCode in newerCompatCodes)
                {
                    if (m_Newer_RevisionAndCompatCodes == null)
                    {
                        m_Newer_RevisionAndCompatCodes = new List<RevisionAndCompatCode>();
                    }
                    // Codes missing from the map are skipped. With codes ["B","C"] and map
                    // {"B"→2.0}, the list holds only "2.0(B)". Entries keep the order of
                    // newerCompatCodes and are not sorted by version.
                    if (compatCode_VersionMap.ContainsKey(compatCode))
                    {
                        m_Newer_RevisionAndCompatCodes.Add(new RevisionAndCompatCode(compatCode_VersionMap[compatCode], compatCode));
                    }
                }
            }
        }
        #endregion

    }
}
