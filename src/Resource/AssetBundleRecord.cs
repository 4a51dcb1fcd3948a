/*
 * Holds build and patch records per bundle plus a per-asset string map. Unlike the sheet, these
 * dictionaries use the default case-sensitive comparer.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MessagePack;

namespace Fenratro.Resource
{
	public class AssetBundleRecord
	{
		public Dictionary<string, BundleBuildInfo> bundleBuildInfos = new Dictionary<string, BundleBuildInfo>();
		public Dictionary<string, BundlePatchInfo> bundlePatchInfos = new Dictionary<string, BundlePatchInfo>();

		public Dictionary<string, string> assetBuildInfos = new Dictionary<string, string>();
	}
}
