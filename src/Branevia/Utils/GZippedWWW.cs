/*
 * Downloads a gzip-compressed file with Unity's WWW and decompresses it on a background thread,
 * exposing the result in WWW's shape. The constructor hands itself to a hidden loader component on
 * a new persistent GameObject, whose coroutine waits for the download, starts a thread running
 * Unzip, polls each frame until that thread sets its flag, then disposes the request and destroys
 * its GameObject. Callers poll isDone before reading bytes or text.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;

using Electrotank.Electroserver5.Ionic.Zlib;

using UnityEngine;

namespace Branevia.Utils
{
	/// <summary>
	/// Mirrors WWW's isDone/bytes/text. isDone turns true once decompression ends, and bytes is
	/// null until then, or stays null if the download or decompression failed.
	/// </summary>
	public class GZippedWWW
	{
		private const System.Threading.ThreadPriority UnzipThreadPriority = System.Threading.ThreadPriority.BelowNormal;

		private WWW m_www;
		private bool m_isUnzipped;
		private byte[] m_bytes;

		public GZippedWWW(string p_path)
		{
			GZippedWWWLoader.Load(p_path, this);
		}

		public bool isDone
		{
			get { return m_isUnzipped; }
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}

		/// <summary>
		/// Throws if read before bytes exist or after a failure, since Encoding.GetString rejects
		/// null.
		/// </summary>
		public string text
		{
			get { return Encoding.UTF8.GetString(m_bytes); }
		}

		private class GZippedWWWLoader : MonoBehaviour
		{
			private GZippedWWW m_owner;
			private bool m_unzipped;
			private byte[] m_zipped;

			public static void Load(string p_path, GZippedWWW p_owner)
			{
				GZippedWWWLoader loader = new GameObject("[ZippedWWW] Loader for " + p_path).AddComponent<GZippedWWWLoader>();
				// Keeps the loader alive across scene loads so a download in progress is not cut
				// off.
				DontDestroyOnLoad(loader);
				loader.m_owner = p_owner;
				loader.StartCoroutine(loader.LoadRoutine(p_path));
			}

			private void Unzip()
			{
				try
				{
					MemoryStream zippedStream = new MemoryStream(m_zipped);
					using (GZipStream gzipStream = new GZipStream(zippedStream, CompressionMode.Decompress))
					{
						using (MemoryStream unzippedStream = new MemoryStream())
						{
							byte[] buffer = new byte[1024];
							int readCount;
							while ((readCount = gzipStream.Read(buffer, 0, buffer.Length)) != 0)
							{
								unzippedStream.Write(buffer, 0, readCount);
							}
							unzippedStream.Flush();
							unzippedStream.Seek(0, SeekOrigin.Begin);
							m_owner.m_bytes = unzippedStream.ToArray();
						}
					}
				}
				catch (System.Exception)
				{
					m_owner.m_bytes = null;
				}
				// The flags are set only after bytes are assigned, or left null on failure.
				m_owner.m_isUnzipped = true;
				m_unzipped = true;
			}

			private IEnumerator LoadRoutine(string p_path)
			{
				WWW www = new WWW(p_path);
				yield return www;

				// Download errors are not inspected; whatever bytes arrive are handed to Unzip.
				m_zipped = www.bytes;

				Thread unzipThread = new Thread(Unzip);
				unzipThread.Priority = UnzipThreadPriority;
				unzipThread.Start();

				// m_unzipped is written by the worker thread and read here once per frame; Unzip
				// sets it last, after the owner's bytes and isDone.
				while (!m_unzipped)
				{
					yield return null;
				}

				www.Dispose();
				Destroy(gameObject);
			}
		}
	}
}
