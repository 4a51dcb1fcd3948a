/*
 * Runs a character appearance editor. The constructor wraps every Appearance record from game data
 * in a change-notifying AppearanceData. Initialization scans the project's Character folders for
 * model prefabs, accessory prefabs and animation clips to fill keyed drop-down lists. The view
 * then calls the public Change, Load, Add and Remove methods, which set properties on the selected
 * record; the resulting PropertyChanged events go through Model_PropertyChanged to rebuild the
 * preview GameObject or swap its parts and accessories. Save writes each record to its own text
 * table file.
 */
using FileHelpers;
using Fenratro.Actor;
using Fenratro.Data;
using Fenratro.Features.Wearing;
using Fenratro.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Linq;
using UnityEngine;

namespace Fenratro.UI
{
  public class CtrlAppearanceEditor : UIController
  {
    /// <summary>
    /// Returns null when the base view is not a UIAppearanceEditor, because it uses an "as" cast.
    /// </summary>
    public UIAppearanceEditor View { get => base.View as UIAppearanceEditor; set => base.View = value; }

    /// <summary>
    /// Maps attach points to file-name prefixes for accessory prefabs. For example, a prefab whose
    /// name starts with "ac1l" is listed under the key "ha_Pelvis_L". Attach points missing from
    /// this map get no list from the folder scan.
    /// </summary>
    private Dictionary<AttachPointType, string> dictionary = new Dictionary<AttachPointType, string>()
    {
      {AttachPointType.ha_Pelvis_L,"ac1l" },
      {AttachPointType.ha_Pelvis_R,"ac1r" },
      {AttachPointType.ha_Spine1_B,"ac2b" },
    };

    /// <summary>
    /// Live preview instance; avatar and actorController wrap it and are cleared together with it
    /// in DestroyGameObject.
    /// </summary>
    private GameObject go;
    private AvatarComponent avatar;
    private ActorController actorController;
    /// <summary>
    /// Weapon currently shown on the preview, or null when none is chosen; Handheld checks it.
    /// </summary>
    private Props props;
    /// <summary>
    /// Record currently being edited; every Change method writes to it.
    /// </summary>
    private AppearanceData model = new AppearanceData();
    /// <summary>
    /// Every editable record, in load drop-down order, offset by one: load entry i maps to list[i -
    /// 1] because entry 0 is empty.
    /// </summary>
    private List<AppearanceData> list = new List<AppearanceData>();
    /// <summary>
    /// Selectable base models in the order found; ChangeElementModel reads entry index - 1, relying
    /// on the elementModel drop list's leading empty entry.
    /// </summary>
    private List<Information> information = new List<Information>();
    /// <summary>
    /// Drop-down contents keyed by the constants below, by "Gender_Size_part", by attach point
    /// name, or by browse_animation plus a gender letter.
    /// </summary>
    private Dictionary<string, List<string>> dropDictionary = new Dictionary<string, List<string>>();

    /// <summary>
    /// Subscribes the handler on each record, so editing whichever record is selected drives the
    /// preview.
    /// </summary>
    public CtrlAppearanceEditor(IView view) : base(view)
    {
      List<Appearance> appearances = Game.Data.Get<Appearance>().Values.ToList();
      for (int i = 0; i < appearances.Count; i++)
      {
        AppearanceData appearanceData = new AppearanceData();
        appearanceData.Appearance = appearances[i];
        appearanceData.PropertyChanged += Model_PropertyChanged;
        list.Add(appearanceData);
      }
    }

    public void Initialization()
    {
      // Base models are expected under Character/{Gender}_{Size}/, with one folder per Gender and
      // Size enum name pair; missing folders are skipped.
      string folderPath = Application.dataPath + "/Character/";

      foreach (string gender in Enum.GetNames(typeof(Gender)))
      {
        foreach (string size in Enum.GetNames(typeof(Size)))
        {
          string key = gender + "_" + size;
          string modelPath = folderPath + key;
          if (!Directory.Exists(modelPath)) continue;

          DirectoryInfo folder = new DirectoryInfo(modelPath);
          FileInfo[] files = folder.GetFiles("*.prefab", SearchOption.AllDirectories);
          for (int i = 0; i < files.Length; i++)
          {
            FileInfo file = files[i];
            string modelName = Path.GetFileNameWithoutExtension(file.FullName);
            // Only folders whose key contains "Free", or files whose name contains "0000", become
            // selectable base models. Every prefab still contributes to the part lists below.
            if (key.Contains("Free") || modelName.Contains("0000"))
            {
              Information information = new Information
              {
                Gender = (Gender)Enum.Parse(typeof(Gender), gender),
                Size = (Size)Enum.Parse(typeof(Size), size),
                Name = modelName
              };
              this.information.Add(information);
              AddDictionary(elementModel, modelName);
            }

            // Each prefab is loaded again through GameConfig.ModelPath, so it can be checked for
            // part children; prefabs that fail to load add no part entries.
            string path = string.IsNullOrEmpty(modelName) ? string.Empty : string.Format(GameConfig.ModelPath, gender, size, modelName);
            GameObject go = Game.Resource.Load<GameObject>(path);
            if (go == null) continue;
            foreach (string rendererType in Enum.GetNames(typeof(RendererType)))
            {
              // RendererType names containing "0" are not offered as editable parts.
              if (rendererType.Contains("0")) continue;
              string parts = gender + "_" + size + "_" + rendererType;
              // A child named after a part registers the model under that part. For example, a
              // child named "hair" in a Male folder for some size adds the model to the list keyed
              // "Male_{size}_hair".
              Transform part = go.transform.Find(rendererType);
              if (part != null)
              {
                AddDictionary(parts, modelName);
              }
            }
          }
        }
      }
      // Publishes the base model list only after all gender and size folders are scanned.
      View.UpdateDropList(GetDropList(elementModel), elementModel);

      string accessoryPath = folderPath + "All_Accessory/";
      if (Directory.Exists(accessoryPath))
      {
        DirectoryInfo folder = new DirectoryInfo(accessoryPath);
        FileInfo[] files = folder.GetFiles("*.prefab", SearchOption.AllDirectories);
        for (int i = 0; i < files.Length; i++)
        {
          FileInfo file = files[i];
          string name = Path.GetFileNameWithoutExtension(file.FullName);
          // Prefabs starting with "wpt" go to the weapon list; any other prefab is checked against
          // the prefix map above and may register under any attach point whose prefix it starts
          // with.
          if (name.StartsWith("wpt"))
          {
            AddDictionary(weapon, name);
          }
          else
          {
            foreach (AttachPointType point in Enum.GetValues(typeof(AttachPointType)))
            {
              if (dictionary.TryGetValue(point, out string prefix) && name.StartsWith(prefix))
              {
                AddDictionary(point.ToString(), name);
              }
            }
          }
        }
      }

      // Publishes a list for every attach point; points with no prefix get an empty list from
      // GetDropList.
      foreach (string part in Enum.GetNames(typeof(AttachPointType)))
      {
        View.UpdateDropList(GetDropList(part), part);
      }
      View.UpdateDropList(GetDropList(weapon), weapon);

      string animationPath = folderPath + "All_action/Animation/";
      if (Directory.Exists(animationPath))
      {
        DirectoryInfo folder = new DirectoryInfo(animationPath);
        FileInfo[] files = folder.GetFiles("*.anim", SearchOption.AllDirectories);
        for (int i = 0; i < files.Length; i++)
        {
          FileInfo file = files[i];
          string name = Path.GetFileNameWithoutExtension(file.FullName);
          // The text before the first underscore is the gender letter. For example, "m_standA00"
          // goes under browse_animation + "m", the same key that OnElementModelChanged builds; a
          // name with no underscore uses the whole name.
          string[] names = name.Split('_');
          string gender = names[0];
          AddDictionary(browse_animation + gender, name);
        }
      }

      // The emotion list is built from enum names, so ChanegeEmotion can parse a selection back
      // into an EmotionType.
      foreach (string emotionType in Enum.GetNames(typeof(EmotionType)))
      {
        AddDictionary(emotion, emotionType);
      }
      View.UpdateDropList(GetDropList(emotion), emotion);

      UpdateLoadDropList();
    }

    /// <summary>
    /// Each new list starts with an empty entry, so index 0 means none. Duplicates are ignored by a
    /// linear scan; adding "a" twice to a new key gives ["", "a"], and adding an empty string adds
    /// nothing.
    /// </summary>
    private void AddDictionary(string key, string value)
    {
      if (!dropDictionary.ContainsKey(key))
      {
        dropDictionary.Add(key, new List<string>() { string.Empty });
      }

      for (int i = 0; i < dropDictionary[key].Count; i++)
      {
        if (dropDictionary[key][i].Equals(value)) return;
      }
      dropDictionary[key].Add(value);
    }

    /// <summary>
    /// Replays the change handler so the preview matches the newly selected record. ElementModel
    /// comes first because it replaces the preview object before parts and accessories are applied
    /// to it. It then pushes each value to the view; null hides the editor and removes the preview.
    /// </summary>
    public void OnModelChanged(AppearanceData model)
    {
      this.model = model;
      if (model != null)
      {
        Model_PropertyChanged(this.model, new PropertyChangedEventArgs(nameof(AppearanceData.ElementModel)));
        Model_PropertyChanged(this.model, new PropertyChangedEventArgs(nameof(AppearanceData.Hair)));
        Model_PropertyChanged(this.model, new PropertyChangedEventArgs(nameof(AppearanceData.Head)));
        Model_PropertyChanged(this.model, new PropertyChangedEventArgs(nameof(AppearanceData.Body)));

        Model_PropertyChanged(this.model, new PropertyChangedEventArgs(nameof(AppearanceData.Hand_L)));
        Model_PropertyChanged(this.model, new PropertyChangedEventArgs(nameof(AppearanceData.Hand_R)));
        Model_PropertyChanged(this.model, new PropertyChangedEventArgs(nameof(AppearanceData.Pelvis_F)));
        Model_PropertyChanged(this.model, new PropertyChangedEventArgs(nameof(AppearanceData.Pelvis_L)));
        Model_PropertyChanged(this.model, new PropertyChangedEventArgs(nameof(AppearanceData.Pelvis_R)));
        Model_PropertyChanged(this.model, new PropertyChangedEventArgs(nameof(AppearanceData.Spine1_B)));

        View.UpdateView(this.model, nameof(AppearanceData.Id));
        View.UpdateView(this.model, nameof(AppearanceData.Description));
        View.UpdateView(this.model, nameof(AppearanceData.ElementModel));
        View.UpdateView(this.model, nameof(AppearanceData.Hair));
        View.UpdateView(this.model, nameof(AppearanceData.Head));
        View.UpdateView(this.model, nameof(AppearanceData.Body));

        View.UpdateView(this.model, nameof(AppearanceData.Hand_L));
        View.UpdateView(this.model, nameof(AppearanceData.Hand_R));
        View.UpdateView(this.model, nameof(AppearanceData.Pelvis_F));
        View.UpdateView(this.model, nameof(AppearanceData.Pelvis_L));
        View.UpdateView(this.model, nameof(AppearanceData.Pelvis_R));
        View.UpdateView(this.model, nameof(AppearanceData.Spine1_B));


        View.AnchorActive(true);
      }
      else
      {
        View.AnchorActive(false);
        DestroyGameObject();
      }
    }

    /// <summary>
    /// Routes a property name to a preview action; properties without a case, such as Id,
    /// Description, Gender, Size and BodyColor, have no effect here. Actions go to the current
    /// avatar whichever record raised the event.
    /// </summary>
    private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      AppearanceData appearanceData = sender as AppearanceData;
      string propertyName = e.PropertyName;


      switch (propertyName)
      {
        case nameof(AppearanceData.ElementModel):
          OnElementModelChanged(appearanceData.ElementModel);
          break;

        case nameof(AppearanceData.Hair):
          OnPartChanged(RendererType.hair, appearanceData.Hair);
          break;

        case nameof(AppearanceData.Head):
          OnPartChanged(RendererType.head, appearanceData.Head);
          break;

        case nameof(AppearanceData.Body):
          OnPartChanged(RendererType.body, appearanceData.Body);
          break;

        case nameof(AppearanceData.Hand_L):
          OnAccessoryChanged(AttachPointType.ha_Hand_L, appearanceData.Hand_L);
          break;

        case nameof(AppearanceData.Hand_R):
          OnAccessoryChanged(AttachPointType.ha_Hand_R, appearanceData.Hand_R);
          break;

        case nameof(AppearanceData.Pelvis_L):
          OnAccessoryChanged(AttachPointType.ha_Pelvis_L, appearanceData.Pelvis_L);
          break;

        case nameof(AppearanceData.Pelvis_R):
          OnAccessoryChanged(AttachPointType.ha_Pelvis_R, appearanceData.Pelvis_R);
          break;

        case nameof(AppearanceData.Spine1_B):
          OnAccessoryChanged(AttachPointType.ha_Spine1_B, appearanceData.Spine1_B);
          break;
      }
    }

    #region OnValueChanged
    /// <summary>
    /// One selectable base model, with the gender and size of the folder it came from.
    /// </summary>
    private class Information
    {
      public Gender Gender { get; set; }
      public Size Size { get; set; }
      public string Name { get; set; }
    }

    /// <summary>
    /// Each setter writes through to the wrapped Appearance and notifies only when the value
    /// differs, so setting the same hair name twice updates the preview once.
    /// </summary>
    public class AppearanceData : PropertyChangedHandler
    {
      /// <summary>
      /// Public so that Save can serialize the wrapped record directly.
      /// </summary>
      public Appearance Appearance = new Appearance();

      [DisplayName("描述")]
      public string Id { get => Appearance.Id; set { if (string.Equals(Id, value)) return; Appearance.Id = value; NotifyPropertyChanged(); } }

      [DisplayName("描述")]
      public string Description { get => Appearance.Description; set { if (string.Equals(Description, value)) return; Appearance.Description = value; NotifyPropertyChanged(); } }

      [DisplayName("性別")]
      public Gender Gender { get => Appearance.Gender; set { if (Gender == value) return; Appearance.Gender = value; NotifyPropertyChanged(); } }

      [DisplayName("體型")]
      public Size Size { get => Appearance.Size; set { if (Size == value) return; Appearance.Size = value; NotifyPropertyChanged(); } }

      [DisplayName("素體模型")]
      public string ElementModel { get => Appearance.ElementModel; set { if (string.Equals(ElementModel, value)) return; Appearance.ElementModel = value; NotifyPropertyChanged(); } }

      [DisplayName("頭髮")]
      public string Hair { get => Appearance.Hair; set { if (string.Equals(Hair, value)) return; Appearance.Hair = value; NotifyPropertyChanged(); } }

      [DisplayName("頭部")]
      public string Head { get => Appearance.Head; set { if (string.Equals(Head, value)) return; Appearance.Head = value; NotifyPropertyChanged(); } }

      [DisplayName("身體")]
      public string Body { get => Appearance.Body; set { if (string.Equals(Body, value)) return; Appearance.Body = value; NotifyPropertyChanged(); } }

      [DisplayName("衣服顏色")]
      public ColorChannel BodyColor { get => Appearance.BodyColor; set { if (BodyColor == value) return; Appearance.BodyColor = value; NotifyPropertyChanged(); } }

      [DisplayName("左手")]
      public string Hand_L { get => Appearance.Hand_L; set { if (string.Equals(Hand_L, value)) return; Appearance.Hand_L = value; NotifyPropertyChanged(); } }

      [DisplayName("右手")]
      public string Hand_R { get => Appearance.Hand_R; set { if (string.Equals(Hand_R, value)) return; Appearance.Hand_R = value; NotifyPropertyChanged(); } }

      [DisplayName("腰部前面")]
      public string Pelvis_F { get => Appearance.Pelvis_F; set { if (string.Equals(Pelvis_F, value)) return; Appearance.Pelvis_F = value; NotifyPropertyChanged(); } }

      [DisplayName("腰部左邊")]
      public string Pelvis_L { get => Appearance.Pelvis_L; set { if (string.Equals(Pelvis_L, value)) return; Appearance.Pelvis_L = value; NotifyPropertyChanged(); } }

      [DisplayName("腰部右邊")]
      public string Pelvis_R { get => Appearance.Pelvis_R; set { if (string.Equals(Pelvis_R, value)) return; Appearance.Pelvis_R = value; NotifyPropertyChanged(); } }

      [DisplayName("背後")]
      public string Spine1_B { get => Appearance.Spine1_B; set { if (string.Equals(Spine1_B, value)) return; Appearance.Spine1_B = value; NotifyPropertyChanged(); } }
    }

    /// <summary>
    /// Id and Description make up the load drop-down labels, so the list is rebuilt after each
    /// edit.
    /// </summary>
    public void ChangeId(string id) { model.Id = id; UpdateLoadDropList(); }
    public void ChangeDescription(string description) { model.Description = description; UpdateLoadDropList(); }

    /// <summary>
    /// Index 0 is the empty entry and clears the base model. Otherwise Gender and Size are set
    /// before ElementModel, because the ElementModel notification runs OnElementModelChanged, which
    /// builds the prefab path from model.Gender and model.Size.
    /// </summary>
    public void ChangeElementModel(string name, int index)
    {
      if (index == 0)
      {
        model.ElementModel = string.Empty;
      }
      else
      {
        Information information = this.information[index - 1];
        model.Gender = information.Gender;
        model.Size = information.Size;
        model.ElementModel = information.Name;
      }

      foreach (string item in Enum.GetNames(typeof(RendererType)))
      {
        // With no base model the key is empty, which has no stored list, so each part drop-down is
        // cleared.
        string key = index == 0 ? string.Empty : model.Gender + "_" + model.Size + "_" + item;
        View.UpdateDropList(GetDropList(key), item);
      }
    }

    /// <summary>
    /// Returns the stored list itself, not a copy; an unknown key yields a new empty list.
    /// </summary>
    private List<string> GetDropList(string key)
    {
      if (dropDictionary.ContainsKey(key))
      {
        return dropDictionary[key];
      }
      else
      {
        return new List<string>();
      }
    }

    /// <summary>
    /// Always starts by removing any previous preview. An empty name clears the animation list; a
    /// prefab that fails to load leaves no preview at all.
    /// </summary>
    private void OnElementModelChanged(string name)
    {
      if (go != null)
      {
        DestroyGameObject();
      }

      string path = string.IsNullOrEmpty(name) ? string.Empty : string.Format(GameConfig.ModelPath, model.Gender, model.Size, name);
      if (string.IsNullOrEmpty(path))
      {
        View.UpdateDropList(GetDropList(string.Empty),browse_animation);
      }
      else
      {
        GameObject prefab = Game.Resource.Load<GameObject>(path);
        if (prefab == null) return;

        go = prefab.Instantiate();
        go.name = prefab.name;

        avatar = new AvatarComponent(go);

        string gender = string.Empty;
        // The gender letter matches the animation file prefixes; other Gender values leave it
        // empty, so the key browse_animation has no list.
        switch (model.Gender)
        {
          case Gender.Male: gender = "m"; break;
          case Gender.Female: gender = "f"; break;
          case Gender.Animal: gender = "a"; break;
        }

        Animator animator = go.AddComponentIfNotExist<Animator>();
        RuntimeAnimatorController controller = Game.Resource.Load<RuntimeAnimatorController>("Resources/Characters/Animator/AppearanceEditorController.controller");
        animator.runtimeAnimatorController = controller;
        actorController = go.AddComponentIfNotExist<ActorController>();

        View.UpdateDropList(GetDropList(browse_animation + gender), browse_animation);

        // Every new preview starts on the gender's standing clip, for example "f_standA00".
        string animeName = gender + "_standA00";
        BeowseAnimation(animeName, 0);
      }
    }

    /// <summary>
    /// Clearing all three references makes later avatar?. and actorController?. calls do nothing
    /// until a new model is built.
    /// </summary>
    private void DestroyGameObject()
    {
      // The emotion is cleared on the head before the model goes.
      View.UpdateView(string.Empty, emotion);
      go.DestoryImmediate();
      go = null;
      avatar = null;
      actorController = null;
    }

    public void ChangeHair(string name, int index) => model.Hair = name;

    /// <summary>
    /// Setting Head replaces the head renderer through the change handler; then GetEmotion is
    /// called for the new head, and the view's emotion selection is reset to "General".
    /// </summary>
    public void ChangeHead(string name, int index)
    {
      model.Head = name;
      avatar.GetEmotion(model.Gender, model.Size, name);
      View.UpdateView("General", emotion);
    }

    public void ChangeBody(string name, int index) => model.Body = name;

    /// <summary>
    /// The avatar reads the part from the whole Appearance; with no preview nothing happens.
    /// </summary>
    private void OnPartChanged(RendererType part, string name)
    {
      avatar?.ChangePart(part, model.Appearance);
    }

    public void ChangeHand_L(string name, int index) => model.Hand_L = name;
    public void ChangeHand_R(string name, int index) => model.Hand_R = name;
    public void ChangePelvis_F(string name, int index) => model.Pelvis_F = name;
    public void ChangePelvis_L(string name, int index) => model.Pelvis_L = name;
    public void ChangePelvis_R(string name, int index) => model.Pelvis_R = name;
    public void ChangeSpine1_B(string name, int index) => model.Spine1_B = name;

    private void OnAccessoryChanged(AttachPointType point, string name)
    {
      avatar?.ChangeAccessory(point, name, false);
    }

    /// <summary>
    /// The new record goes to the front, so it becomes load entry 1, and it is selected at once.
    /// </summary>
    public void Add()
    {
      AppearanceData appearanceData = new AppearanceData();
      appearanceData.PropertyChanged += Model_PropertyChanged;
      list.Insert(0, appearanceData);
      OnModelChanged(appearanceData);
      UpdateLoadDropList();
    }

    /// <summary>
    /// Unsubscribes before removal, so the dropped record no longer drives the preview, then
    /// deselects it.
    /// </summary>
    public void Remove()
    {
      model.PropertyChanged -= Model_PropertyChanged;
      list.Remove(model);
      OnModelChanged(null);
      UpdateLoadDropList();
    }

    /// <summary>
    /// Writes one UTF-8 FileHelpers table per record, named by its Id under Tables/Appearance,
    /// creating the folder if needed; records sharing an Id overwrite each other's file.
    /// </summary>
    public void Save()
    {
      FileHelperEngine<Appearance> engine = new FileHelperEngine<Appearance>(Encoding.UTF8);
      string path = Application.dataPath + "/Tables/Appearance/";
      if (!Directory.Exists(path))
      {
        Directory.CreateDirectory(path);
      }

      List<Appearance> appearances = new List<Appearance>();
      for (int i = 0; i < list.Count; i++)
      {
        appearances.Add(list[i].Appearance);
      }

      for (int i = 0; i < list.Count; i++)
      {
        AppearanceData appearanceData = list[i];
        string fileName = path + "/" + appearanceData.Id + ".txt";

        using (StreamWriter streamWriter = new StreamWriter(fileName))
        {
          engine.WriteStream(streamWriter, new List<Appearance>() { appearanceData.Appearance });
        }
      }
    }
    #endregion

    #region Load
    /// <summary>
    /// Index comes from the load drop-down; index 1 maps to list[0], the newest record after Add.
    /// </summary>
    public void Load(string name, int index)
    {
      if (string.IsNullOrEmpty(name))
      {
        OnModelChanged(null);
      }
      else
      {
        OnModelChanged(list[index - 1]);
      }
    }

    /// <summary>
    /// Labels read "Id_Description" after a leading empty entry that stands for no selection.
    /// </summary>
    private void UpdateLoadDropList()
    {
      List<string> nameList = new List<string>() { string.Empty };
      for (int i = 0; i < list.Count; i++)
      {
        nameList.Add(list[i].Id + "_" + list[i].Description);
      }
      View.UpdateDropList(nameList, load);
    }
    #endregion

    #region Animation

    /// <summary>
    /// Each constant's value equals its own name, and each serves both as a dropDictionary key and
    /// as the view's drop-down identifier.
    /// </summary>
    private const string elementModel = nameof(elementModel);
    private const string load = nameof(load);
    private const string browse_animation = nameof(browse_animation);
    private const string weapon = nameof(weapon);
    private const string emotion = nameof(emotion);

    /// <summary>
    /// Missing clips fall back to the male standing clip; with no preview, actorController is null
    /// and nothing plays.
    /// </summary>
    public void BeowseAnimation(string name, int index)
    {
      AnimationClip animationClip = Game.Resource.Load<AnimationClip>(string.Format("Character/All_action/Animation/{0}.anim", name));
      if (animationClip == null)
      {
        animationClip = Game.Resource.Load<AnimationClip>("Character/All_action/Animation/m_standA00.anim");
      }
      actorController?.PlayCustom(animationClip);
    }

    /// <summary>
    /// An empty selection reapplies the record's accessories at the right hand, left pelvis and
    /// back, then clears props.
    /// </summary>
    public void ChangeWeapon(string name, int index)
    {
      if (string.IsNullOrEmpty(name))
      {
        avatar?.ChangeAccessory(AttachPointType.ha_Hand_R, model.Hand_R);
        avatar?.ChangeAccessory(AttachPointType.ha_Pelvis_L, model.Pelvis_L);
        avatar?.ChangeAccessory(AttachPointType.ha_Spine1_B, model.Spine1_B);
        props = null;
      }
      else
      {
        // Characters 3 to 5 of the name are the category code, for example "abc" in "wptabc01"; a
        // name shorter than six characters throws ArgumentOutOfRangeException, and an unknown code
        // makes Enum.Parse throw.
        string categoryCode = name.Substring(3, 3);
        PropsCategory category = (PropsCategory)Enum.Parse(typeof(PropsCategory), categoryCode);
        props = new Props()
        {
          PropsType = PropsType.Weapon,
          PropsCategory = category,
          Model = name,
        };
        avatar?.ChangeWeapon(props);
      }
    }

    /// <summary>
    /// Does nothing unless both a weapon and a preview exist.
    /// </summary>
    public void Handheld(bool isHandheld)
    {
      if (props == null || avatar == null) return;
      avatar.IsHandheld = isHandheld;
    }

    /// <summary>
    /// An empty selection clears the "_emotion" texture on the head renderer's last material;
    /// otherwise the enum name is parsed and applied if a preview exists.
    /// </summary>
    public void ChanegeEmotion(string name, int index)
    {
      if (string.IsNullOrEmpty(name))
      {
        if (avatar == null) return;
        int length = avatar[RendererType.head].materials.Length;
        avatar[RendererType.head].materials[length - 1].SetTexture("_emotion", null);
      }
      else
      {
        EmotionType emotionType = (EmotionType)Enum.Parse(typeof(EmotionType), name);
        avatar?.ChangeEmotion(emotionType);
      }
    }
    #endregion
  }
}
