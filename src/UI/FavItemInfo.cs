/*
 * Plain data holders that UIRelationship.UpdateRelationship reads. RelationshipInfo holds a
 * community's sprites, texts, lover flag, favour value and level, plus lists of favourite items
 * and favour-level entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI {
    public class FavItemInfo {
        public string Name;
        public Sprite Icon;
    }

    public class FavLevelInfo {
        public bool IsLock;
        public bool IsCurrent;
        public string Title;
        public string Content;
    }

    public class RelationshipInfo {
        public Sprite CommunityAttribute;
        public string CommunityName;
        public Sprite CommunityHead;
        public bool IsLover;
        public string CommunityIntroduction;
        public List<FavItemInfo> FavItemInfos;
        public List<FavLevelInfo> FavLevelInfos;

        public float FavValue;
        public int Level;
    }
}
