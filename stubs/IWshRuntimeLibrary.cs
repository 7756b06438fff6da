//スタブ（stand-in）: Windows Script Host の COM ライブラリ (IWshRuntimeLibrary) の代わり。
//Launcher-KUN.cs が呼ぶ WshShell.CreateShortcut と IWshShortcut.TargetPath だけを持ち、
//.lnk ファイル (Shell Link バイナリ形式) を読んでリンク先を返す。
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
	public interface IWshShortcut
	{
		string TargetPath { get; }
	}

	public class WshShell
	{
		//ショートカット
		class Shortcut : IWshShortcut
		{
			public string TargetPath { get; set; }
		}

		public object CreateShortcut(string pathLink)
		{
			return new Shortcut { TargetPath = ReadTargetPath(pathLink) };
		}

		//リンク先読み込み（LinkInfo が無い時、ファイルが無い時は ""）
		static string ReadTargetPath(string pathLink)
		{
			byte[] data;
			try
			{
				data = File.ReadAllBytes(pathLink);
			}
			catch (Exception)
			{
				return "";
			}

			int linkFlags = BitConverter.ToInt32(data, 20);
			int offset = 76;
			if (0 != (linkFlags & 0x1))
			{
				//LinkTargetIDList を飛ばす
				offset += 2 + BitConverter.ToUInt16(data, offset);
			}
			if (0 == (linkFlags & 0x2))
			{
				return "";
			}

			//LinkInfo: LocalBasePath + CommonPathSuffix
			int localBasePathOffset = BitConverter.ToInt32(data, offset + 16);
			int commonPathSuffixOffset = BitConverter.ToInt32(data, offset + 24);
			return ReadString(data, offset + localBasePathOffset) + ReadString(data, offset + commonPathSuffixOffset);
		}

		//NUL 終端文字列
		static string ReadString(byte[] data, int start)
		{
			int end = Array.IndexOf(data, (byte)0, start);
			return Encoding.Default.GetString(data, start, end - start);
		}
	}
}
