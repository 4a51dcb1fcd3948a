/*
 * Describes asset bundles and the lookup tables that map a file path to its bundle and a bundle to
 * the bundles it depends on. Both tables ignore key case, and they can be stored as JSON or
 * MessagePack with member names as keys.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MessagePack;
using UnityEngine;

namespace Fenratro.Resource
{
	/// <summary>
	/// 每個 AssetBundle 資料包的資訊
	/// </summary>
	[MessagePackObject(true)]
	public class AssetBundleInfo
	{
		public string AssetBundleName;
		public string[] Dependencies;
		public int AssetBundleSizeMB;
	}

	/// <summary>
	/// AssetBundle 資料總表
	/// </summary>
	[MessagePackObject(true)]
	public class AssetBundleSheet
	{
		public Dictionary<string, AssetBundleInfo> BundleList
			= new Dictionary<string, AssetBundleInfo>(System.StringComparer.OrdinalIgnoreCase);

        public Dictionary<string, string> FilesInfo
            = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

        public string[] GetAllDependencies(string bundleName)
        {
            // Trim strips surrounding spaces, so " UI_Main " still finds "ui_main". An unknown
            // name returns null rather than an empty array, so callers must check the result.
            string _bundleName = bundleName.ToLower().Trim();
            if (BundleList.ContainsKey(_bundleName))
            {
                return BundleList[_bundleName].Dependencies;
            }
            return null;
        }
        public string GetBundleName(string filePath)
        {
            string _key = filePath.ToLower().Trim();
            if (FilesInfo.ContainsKey(_key))
            {
                return FilesInfo[_key];
            }
            else
            {
                Debug.Log("沒有包到這個路徑的檔案:" + _key);
                return null;
            }
        }
	}
}
