/*
 * Displays the four attribute values, free points and a description. UpdateWidget fills all fields
 * from a FourAttributesInfo or hides on null, while the single-field methods let the window update
 * one value at a time. The points line also carries a colored difficulty label taken from the
 * player's portrait name.
 */
using System;
using UnityEngine;

namespace Fenratro.UI
{
    public class WGFourAttributes : UIWidget
    {
        [SerializeField] private WGText str;
        [SerializeField] private WGText vit;
        [SerializeField] private WGText dex;
        [SerializeField] private WGText spi;
        [SerializeField] private WGText point;
        [SerializeField] private WGText description;

        [SerializeField] private UIDynamic editBtn;

        public void UpdateWidget(FourAttributesInfo fourAttributesInfo)
        {
            if (fourAttributesInfo != null)
            {
                UpdateStr(fourAttributesInfo.Str);
                UpdateVit(fourAttributesInfo.Vit);
                UpdateDex(fourAttributesInfo.Dex);
                UpdateSpr(fourAttributesInfo.Spr);
                // The point field is optional in the prefab, so the points line is written only
                // when it is assigned.
                if (point != null)
                    UpdatePoint(fourAttributesInfo.Point);
                Show();
            }
            else
            {
                Hide();
            }
        }

        public void UpdateStr(string str) => this.str.Text = str;

        public void UpdateVit(string vit) => this.vit.Text = vit;

        public void UpdateDex(string dex) => this.dex.Text = dex;

        public void UpdateSpr(string spr) => this.spi.Text = spr;

        public void UpdatePoint(string point)
        {
            // Difficulty is the number after the first underscore in the player's portrait name,
            // so a name like "x_3" gives 3. A name without an underscore, or without a number in
            // that place, throws.
            int difficulty = Convert.ToInt32(Game.GameData.Exterior[GameConfig.Player].Protrait.Split('_')[1]);
            string difficultyText = string.Empty;
            // Values 1 to 6 each map to their own colored label; any other value leaves the label
            // empty.
            if (difficulty == 1)
                difficultyText = string.Format("<color=#{0}>{1}</color>", "ffffff", "容易");
            else if (difficulty == 2)
                difficultyText = string.Format("<color=#{0}>{1}</color>", "00ff00", "普通");
            else if (difficulty == 3)
                difficultyText = string.Format("<color=#{0}>{1}</color>", "ffff00", "困难");
            else if (difficulty == 4)
                difficultyText = string.Format("<color=#{0}>{1}</color>", "ff0000", "炼狱");
            else if (difficulty == 5)
                difficultyText = string.Format("<color=#{0}>{1}</color>", "00ffff", "黑暗");
            else if (difficulty == 6)
                difficultyText = string.Format("<color=#{0}>{1}</color>", "ff00ff", "光明");
            this.point.mod_Text = point + "                                     难度：" + difficultyText;
        }

        public void UpdateDescription(string description) => this.description.Text = description;

        public void InitializationEditBtn()
        {
            // Resets the edit button to its normal state when one is assigned.
            editBtn?.OnNormal();
        }

    }

    public class FourAttributesInfo
    {
        public string Str;
        public string Dex;
        public string Vit;
        public string Spr;
        public string Point;
        public bool IsEdit;
    }
}
