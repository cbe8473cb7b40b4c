/*
 * Holds fixed asset-folder paths for AI data, plus static helpers that join or shorten path
 * strings and open data from disk or from Unity's Resources. OpenFileOrResource tries the file
 * system first and falls back to loading a TextAsset, so the same path string can be used whether
 * the file sits on disk or only inside a Resources folder of a built player.
 */
using System;
using System.IO;
using UnityEngine;

namespace RAIN.Core
{
	/// <summary>
	/// This static provides several methods, all static, for managing file-related aspects of your AI.
	/// </summary>
	public static class FileManager
	{
		#region Static Strings

		public const string ACTIONS						= "Assets/AI/Actions/"; // Note that this folder needs to only reside in Assets.
		public const string MISCSCRIPTS					= "Assets/AI/Scripts/"; // Note that this folder needs to only reside in Assets.
		public const string RAINCACHE					= "Assets/AI/Cache/";	// Also only needs to live in Assets.
		public const string NAVFILES					= "Assets/AI/Resources/Navigation/";
		public const string BEHAVIORFILES				= "Assets/AI/Resources/BehaviorTrees/";
		public const string GUITEXTURES					= ""; // No path needed for gui textures
		public const string BEHAVIORTREEGUITEXTURES		= "behaviortree_";

		public static string SCRIPTTEMPLATES
		{
			// Recomputed on each read from the folder of the assembly that contains FileManager.
			get { return System.IO.Path.GetDirectoryName(typeof(FileManager).Assembly.Location) + "/Editor/ScriptTemplates/"; }
		}

		#endregion

		#region Public Static Methods

		/// <summary>
		/// Creates the AI folder structure, if it doesn't already exist
		/// </summary>
		/// <param name="path">The path to the data directory</param>
		public static void CreateAIFolder(string path)
		{
			// Directory.CreateDirectory also creates missing parent folders and does nothing when
			// the folder already exists.
			Directory.CreateDirectory(path);
		}

		/// <summary>
		/// Retrieves a full path and filename, handling formatting nuances like trailing/leading
		/// slashes and such with ease.
		/// </summary>
		/// <param name="prefix">The path prefix, not containing the filename</param>
		/// <param name="filename">The filename, not containing the path</param>
		/// <returns>The full path and filename</returns>
		public static string GetPath(string prefix, string filename)
		{
			if (prefix == null)
			{
				// A null prefix returns filename unchanged, with no trimming or slash conversion.
				return filename;
			}

			// Backslashes become forward slashes, so prefix "AI\Nav" and filename "x.xml" join as
			// "AI/Nav/x.xml".
			string fullpath = prefix.Trim().Replace('\\', '/');
			string pathname = filename.Trim().Replace('\\', '/');

			// A separator is added only when neither side already supplies one.
			if (!(fullpath.EndsWith("/")) && !(pathname.StartsWith("/")))
			{
				fullpath += "/";
			}

			fullpath += pathname;

			return fullpath;
		}

		/// <summary>
		/// Retrieves the filename minus any extension or preceeding path, from a fuller filename
		/// and an aPath that is a prefix to that (i.e, to get a serialized name from a file,
		/// or an Action from an ActionName)
		/// </summary>
		/// <param name="aPath">The path of the object in serialization, like Actions/</param>
		/// <param name="aFilename">The full path plus filename, like Assets/AI/Actions/Combat/DoAttack.cs</param>
		/// <returns>The shortened filename, like Combat/DoAttack</returns>
		public static string RemovePathAndExtension(string aPath, string aFilename)
		{
			if (aFilename == null)
			{
				return "";
			}
			string fname = aFilename.Trim();
			if (fname == "")
			{
				return fname;
			}

			// The prefix match ignores case and removes aPath by its length, so "Actions/" also
			// strips "actions/".
			if ((aPath != null) && fname.StartsWith(aPath, StringComparison.OrdinalIgnoreCase))
			{
				fname = fname.Substring(aPath.Length);
			}
					
			// Only the last extension is dropped; Combat/DoAttack.cs gives Combat/DoAttack, and a
			// bare name comes back without its extension.
			fname = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fname), System.IO.Path.GetFileNameWithoutExtension(fname));

			// Path.Combine may insert the platform's backslash, so separators are normalized back
			// to forward slashes.
			fname = fname.Replace('\\', '/');

			return fname;
		}

		public static System.IO.Stream OpenFileOrResource(string aFilePath)
		{
            Stream memFile;

			// Any failure opening from disk, such as a missing file, is swallowed so the Resources
			// fallback can run.
			try
			{
				memFile = File.OpenRead(aFilePath);
				if (memFile != null)
				{
					return memFile;
				}
			}
			catch
			{
			}

			try
			{
				// Resources.Load wants a path relative to a Resources folder and without
				// extension, so everything through the first "resources/", ignoring case, is cut;
				// "Assets/AI/Resources/Navigation/map.xml" becomes "Navigation/map".
				int iResourcePath = aFilePath.IndexOf("resources", StringComparison.OrdinalIgnoreCase);
				if (iResourcePath >= 0) 
				{
					aFilePath = aFilePath.Substring(iResourcePath + "resources/".Length);
				}

                string extension = System.IO.Path.GetExtension(aFilePath);
				if (extension.Length > 0)
				{
                    aFilePath = aFilePath.Substring(0, aFilePath.Length - extension.Length);
				}
				TextAsset asset = (TextAsset)Resources.Load(aFilePath, typeof(TextAsset));

				if (asset == null)
				{
					// Null also when the resource exists but is not a TextAsset.
					return null;
				}

                // Wrapping the asset bytes lets callers read a Stream the same way whichever
                // source was used.
                memFile = new MemoryStream(asset.bytes);

				return memFile;
			}
			catch
			{
			}

			// Reached only when the Resources attempt throws.
			return null;
		}

		#endregion
	}
}
