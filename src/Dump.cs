/*
 * Writes text to a dump file through a singleton made on first use. The file name is built from
 * the current local time plus a reason. In the editor the folder is the project folder's path with
 * "_log" added, which puts it beside the project. On other platforms it is persistentDataPath with
 * ApplicationEx.identifier added directly after it. The folder is created if it does not exist.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Dump
/// </summary>
public class Dump
{
	static Dump sSingletonInstance;

	//-------------------------------------------------
	[SerializeField]
	string		dump_dir;

	//-------------------------------------------------
	public static Dump Instance
	{
		get	{
			if (sSingletonInstance == null) {
				sSingletonInstance = new Dump();
			}
			return sSingletonInstance;
		}
	}

	bool		is_inited = false;
	void		InitOnce()
	{
		if(this.is_inited)
			return;

		this.is_inited = true;

	}

	//----------------------------------------------------
	// Dumpファイル出力ディレクトリ取得
	string		GetDumpDir()
	{
		string ret = string.Empty;

		// Engine EDITOR用
        if (Application.isEditor) {
            ret = Path.GetDirectoryName(Application.dataPath) + "_log";
        }

		else
        {
			ret = Application.persistentDataPath;
            ret += ApplicationEx.identifier;
        }
 
		ret += "/";

		// 無いなら作る、、ばっちこーいで
		if (Directory.Exists(ret) == false) {
			Directory.CreateDirectory(ret);
		}

		return ret;
	}

	//----------------------------------------------------
	public void CreateDumpFile(string dump_reason, string dump_data)
	{
		//-----------------------------------------------------------
		System.DateTime dt = System.DateTime.Now;

		// Builds year_month.day_hour.minute( second.millisecond ) with zero padding, so the names
		// sort by time. Example: 9:05:07.042 gives the part _09.05( 07.042 ).
		string file_name = string.Format("{0}_{1}.{2}_{3}.{4}( {5}.{6} )",
  	dt.Year,
  	dt.Month.ToString().PadLeft(2, '0'),
  	dt.Day.ToString().PadLeft(2, '0'),
   	dt.Hour.ToString().PadLeft(2, '0'),
  	dt.Minute.ToString().PadLeft(2, '0'),
   	dt.Second.ToString().PadLeft(2, '0'),
		dt.Millisecond.ToString().PadLeft(3, '0'));
 

		//----------------------------------------------------------
		dump_dir = GetDumpDir();
		// The reason comes straight after the time with no separator. Its characters become part
		// of the path.
		string filePath = dump_dir + "dump_" + file_name + dump_reason + ".txt";

		// FileMode.Create overwrites a file that has the same time and reason.
		using (FileStream fs = new FileStream(filePath, FileMode.Create))
		{
			byte[] byteArray = Util.StringToByte(dump_data);
			
			fs.Write(byteArray, 0, byteArray.Length);
		}

		//-------------------
	}
}
