/*
 * Replaces each angle-bracket tag with what func returns for the tag text; tags match lazily, so
 * "<a>x<b>" gives two tags.
 */
using System.Text.RegularExpressions;
using System;

namespace Fenratro.Utility
{
	public class TextParser
	{
		private const string Pattern = "<.+?>";
		private Func<string, string> func;

		public string Parse(string str)
		{
			return Regex.Replace(str, Pattern, OnReplace);
		}

		private string OnReplace(Match match)
		{
			return func(match.Value);
		}

		private void AddEvaluator()
		{
		}
	}
}
