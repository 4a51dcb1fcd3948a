/*
 * Holds the animation effect editor's state for the controller and view. Each property raises
 * OnPropertyChanged only when its value actually changes. Playback time is kept in seconds as
 * nowTime against the clip length maxTime, and normalizedTime is derived from the two. The
 * constructor fills the dropdown lists from the data provider, from fixed labels and by scanning
 * folders under Application.dataPath, so those folders must exist when the model is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenratro.Animation;
using Fenratro.Data;

namespace Fenratro.UI
{
    public class ModelAnimEffectEditor : UIModel
    {
        /// <summary>
        /// The order must match _createEventList, because the controller casts a row index from
        /// that list to this enum.
        /// </summary>
        public enum EventNodeType
        {
            Debug,
            Effect,
            Audio,
            Hit,
            Shake,
            Move
        }

        /// <summary>
        /// Starts at 0 because the constructor never sets it; Update multiplies frame time by it.
        /// </summary>
        public float animSpeed
        {
            get
            {
                return _animSpeed;
            }
            set
            {
                // Float comparison is exact, so only an identical value skips the notification.
                if (_animSpeed == value) return;
                _animSpeed = value;
                OnPropertyChanged("animSpeed");
            }
        }
        public bool editorMode
        {
            get
            {
                return _editorMode;
            }
            set
            {
                if (_editorMode == value) return;
                _editorMode = value;
                OnPropertyChanged("editorMode");
            }
        }

        public bool isPause
        {
            get
            {
                return _isPause;
            }
            set
            {
                if (_isPause == value) return;
                _isPause = value;
                OnPropertyChanged("isPause");
            }
        }
        public bool isPlay
        {
            get
            {
                return _isPlay;
            }
            set
            {
                if (_isPlay == value) return;
                _isPlay = value;
                OnPropertyChanged("isPlay");
            }
        }
        public bool isLoop
        {
            get
            {
                return _isLoop;
            }
            set
            {
                if (_isLoop == value) return;
                _isLoop = value;
                OnPropertyChanged("isLoop");
            }
        }
        public string nowAnimName
        {
            get
            {
                return _nowAnimName;
            }
            set
            {
                // Ordinal comparison: names that differ only in case count as a change.
                if (string.Equals(_nowAnimName, value, StringComparison.Ordinal)) return;
                _nowAnimName = value;
                OnPropertyChanged("nowAnimName");
            }
        }
        public float maxTime
        {
            get
            {
                return _maxTime;
            }
            set
            {
                if (_maxTime == value) return;
                _maxTime = value;
                // normalizedTime is derived from maxTime, so its listeners are told too.
                OnPropertyChanged("normalizedTime");
                OnPropertyChanged("maxTime");
            }
        }
        public float nowTime
        {
            get
            {
                return _nowTime;
            }
            set
            {
                if (_nowTime == value) return;
                _nowTime = value;
                // Likewise, normalizedTime changes whenever nowTime does.
                OnPropertyChanged("normalizedTime");
                OnPropertyChanged("nowTime");
            }
        }
        public float normalizedTime
        {
            // Derived, not stored: nowTime 0.5 with maxTime 2 gives 0.25, and a maxTime of 0 gives
            // 0.
            get { return maxTime > 0 ? nowTime / maxTime : 0; }
            set
            {
                // Compared against the last value assigned here, which can differ from the
                // getter's result once nowTime has moved on.
                if (_normalizedTime == value) return;

                // Out-of-range input falls back to 0, so 1.2 puts the playhead at the start.
                if (value > 1 || value < 0)
                {
                    value = 0;
                    OnPropertyChanged("normalizedTime");
                }
                _normalizedTime = value;
                OnPropertyChanged("normalizedTime");

                // Writes through nowTime: maxTime 2 and value 0.5 give nowTime 1.
                nowTime = maxTime * _normalizedTime;

            }
        }
        /// <summary>
        /// Read only by the setter's equality check.
        /// </summary>
        private float _normalizedTime;

        public List<string> ModelList
        {
            get
            {
                return _modelList;
            }
            set
            {
                // Reference comparison: editing a list in place raises nothing, so callers such as
                // the controller call Refresh after Add.
                if (_modelList == value) return;
                _modelList = value;
                OnPropertyChanged("ModelList");
            }
        }
        public List<string> DistanceList
        {
            get
            {
                return _distanceList;
            }
            set
            {
                if (_distanceList == value) return;
                _distanceList = value;
                OnPropertyChanged("DistanceList");
            }
        }
        public List<string> AnimationList
        {
            get
            {
                return _animationList;
            }
            set
            {
                if (_animationList == value) return;
                _animationList = value;
                OnPropertyChanged("AnimationList");
            }
        }
        public List<string> EffectList
        {
            get
            {
                return _effectList;
            }
            set
            {
                if (_effectList == value) return;
                _effectList = value;
                OnPropertyChanged("EffectList");
            }
        }
        public List<string> EventList
        {
            get
            {
                return _eventList;
            }
            set
            {
                if (_eventList == value) return;
                _eventList = value;
                OnPropertyChanged("EventList");
            }
        }
        public List<string> EffectDesList
        {
            get
            {
                return _effectDesList;
            }
            set
            {
                if (_effectDesList == value) return;
                _effectDesList = value;
                OnPropertyChanged("EffectDesList");
            }
        }

        public AnimatorEventNode CurrentEventNode
        {
            get
            {
                return _currentEventNode;
            }
            set
            {
                // Reference comparison; selecting the same node again raises nothing.
                if (_currentEventNode == value) return;
                _currentEventNode = value;
                OnPropertyChanged("CurrentEventNode");
            }
        }
        public AnimatorEventTrack AnimEventTrack
        {
            get
            {
                return _animEventTrack;
            }
            set
            {
                if (_animEventTrack == value) return;
                _animEventTrack = value;
                OnPropertyChanged("AnimEventTrack");
            }
        }

        public ModelAnimEffectEditor()
        {
            // Empty lists come first so the loaders below have something to add to.
            ModelList = new List<string>();
            DistanceList = new List<string>();
            AnimationList = new List<string>();
            EffectList = new List<string>();
            EventList = new List<string>();
            EffectDesList = new List<string>();
            AnimEventTrack = new AnimatorEventTrack();

            // Replaces the empty list with the character exterior keys; ?. gives null when there
            // is no such table.
            ModelList = Game.Data.Get<CharacterExterior>()?.Keys?.ToList();
            // For example, .../Animation/Sword/Attack01.anim is listed as Sword/Attack01.
            _loadList(AnimationList, "/Character/All_action/Animation/", "Animation", ".anim");
            _loadList(EffectDesList, "/Resources/" + GameConfig.EffectPath, "Config/Effect", ".json");
            _createDistanceList();
            _createEventList();
        }
        private void _loadList(List<string> list, string path, string cut, string extension)
        {
            // DirectoryInfo.GetFiles throws when the folder does not exist.
            DirectoryInfo dir = new DirectoryInfo(UnityEngine.Application.dataPath + path);
            // Searches subfolders as well, so entries can keep a folder prefix.
            FileInfo[] file = dir.GetFiles("*" + extension, SearchOption.AllDirectories);
            _addFileNames(list, file, cut, extension);
            // By name: not every file system lists a folder's files in that order.
            list.Sort(StringComparer.Ordinal);
        }
        private void _createEventList()
        {
            // Six labels in EventNodeType order; row i of this list is cast to enum value i.
            EventList.Add("除錯節點");
            EventList.Add("特效節點");
            EventList.Add("音效節點");
            EventList.Add("打擊節點");
            EventList.Add("震動節點");
            EventList.Add("位移節點");
        }
        private void _createDistanceList()
        {
            // Four fixed labels, filled once when the model is built.
            DistanceList.Add("距離一格");
            DistanceList.Add("距離二格");
            DistanceList.Add("距離三格");
            DistanceList.Add("距離四格");
        }
        private void _addFileNames(List<string> list, FileInfo[] files, string cut, string extension)
        {
            for (int i = 0; i < files.Length; i++)
            {
                // Turns Windows separators into "/" so the cut + "/" match below works on every
                // platform.
                string name = files[i].FullName.Replace("\\", "/");
                // Starts at the first occurrence of cut, so the names keep everything after it.
                int idx = name.IndexOf(cut);
                name = name.Substring(idx);
                name = name.Replace(cut + "/", "");
                // Replace removes every occurrence of the extension text, not only the suffix.
                name = name.Replace(extension, "");

                list.Add(name);
            }
        }
        private float _animSpeed;
        private bool _editorMode;
        private bool _isPause;
        private bool _isPlay;
        private bool _isLoop;
        private string _nowAnimName;
        private float _maxTime;
        private float _nowTime;
        private List<string> _modelList;
        private List<string> _distanceList;
        private List<string> _animationList;
        private List<string> _effectList;
        private List<string> _eventList;
        private List<string> _effectDesList;
        private AnimatorEventNode _currentEventNode;
        private AnimatorEventTrack _animEventTrack;
    }
}
