/*
 * Loads the game's configuration tables into ConfigManager's configs collection, keyed by table
 * name, and signals completion. Start requests the config asset bundle; LoadConfigBack(byte[])
 * opens the bundle bytes and feeds each asset's text to ImportStrConfig through the shared
 * _configLines/_readIndex cursor, then raises _isLoadConfigComplete. Update notices the flag, runs
 * Lang.Parse and the resource dictionary setup, sets the static loadComplete, fires the registered
 * callbacks once and destroys this component. The static LoadConfigFromDir/ImportCsv path instead
 * reads tab-separated UTF-16 files from the project folder, joining quoted cells that span lines.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class ConfigControl : SingletonMonoBehaviour<ConfigControl>
{
    /// <summary>
    /// Multicast callback built by AddCompleteCallback and invoked once by Complete.
    /// </summary>
    private Util.CallbackTrigger _completeHanlder;
    private UnityEngine.Object[] _configs;
    /// <summary>
    /// Static count of stored tables, reset to 0 when the directory load starts and again after the
    /// bundle load logs it.
    /// </summary>
    private static int _handledCount = 0;
    public static bool loadComplete = false;
    public static bool loadConfigFromAssetbundle = false;
    private bool _isLoadConfigComplete = false;
    private string _configtxt;
    /// <summary>
    /// Line buffer and read cursor shared by ReadTxtConfig and ReadStrLine, so only one table can
    /// be parsed at a time.
    /// </summary>
    private string[] _configLines = null;
    private int _readIndex = 0;

    public float Progress
    {
        // Only two values are ever reported: 0 until loadComplete is set, then 1; there is no
        // partial progress.
        get
        {
            if (loadComplete) {
                return 1.0f;
            }
            return 0.0f;
        }
    }

    void Start()
    {

        // The flag is forced true just before the test, so Start always requests the
        // AssetBundles/Config bundle here, with no callback.
        loadConfigFromAssetbundle = true;
        if (loadConfigFromAssetbundle)
        {
            SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("AssetBundles/Config", null, true);
        }
        else
        {
            LoadConfigFromDir();

            Lang.Parse();

            SingletonSpawningMonoBehaviour<ResourceManager>.Instance.InitUnloadResDic();

            loadComplete = true;
	    }
	}

    public static void LoadConfigFromDir()
    {
        DirectoryInfo folder = new DirectoryInfo("Assets/Resources/Config");
        // GetFiles is not recursive, so only files directly in this folder are imported.
        FileInfo[] fileList = folder.GetFiles();

        // The try wraps the whole loop, so the first exception from any file is logged and the
        // remaining files are not loaded.
        try
        {
            _handledCount = 0;
            foreach (FileInfo childfile in fileList)
            {
                //数据文件暂时不用了
                if (childfile.Name == "zconfigtip.csv")
                {
                    continue;
                }

                SOBase cfg = CreateAsset(childfile, 0);
                if (cfg != null)
                {
                        // The key is the text before the first dot, so "Item.csv" is stored as
                        // "Item".
                        Singleton<ConfigManager>.Instance.configs.Add(childfile.Name.Split('.')[0], cfg);
                    _handledCount++;
                }
            }

            Log.Debug("加载UI配置文件个数：" + _handledCount);
        }
        catch (Exception e)
        {
            Log.Exception(e);
        }
    }

    static SOBase CreateAsset(FileInfo file, int configType)
    {
        // In default mode the file name and extension pick the importer; extension checks are
        // case-sensitive, so "Data.CSV" and Template.csv both return null and are not counted.
        if (configType == 0 ) //default
        {
            // WordFilter.csv is tested first so it is read as plain text rather than parsed as a
            // table.
            if (file.Name == "WordFilter.csv")
            {
                return ImportNormal(file);
            }
            else if (file.Name != "Template.csv" && file.Extension == ".csv")
            {
                Debug.Log("导入文件:" + file.Name + "......");
                return ImportCsv(file);
            }
            else if (file.Extension == ".xml")
            {
                return ImportXml(file);
            }
            else if (file.Extension == ".txt")
            {
                return ImportNormal(file);
            }
        }
        else if (configType == 1)
        {
            // Mode 1 imports any file as a table regardless of its extension.
            return ImportCsv(file);
        }
        return null;
    }

    static SOBase ImportNormal(FileInfo file)
    {
        Debug.Log("导入文件:" + file.Name + "......");
        string assetinfo = ConfigParse.ReadTextFile(file);
        // Only the last extension is removed to form the asset name.
        string assetname = Path.GetFileNameWithoutExtension(file.Name);

        return ConfigParse.CreateConfigDataForTxt(assetname, assetinfo);
    }

    public static SOBase ImportCsv(FileInfo file , bool ifCheckID = true)
    {
        // The name must contain ".csv" in any case, and the last occurrence is cut off, so
        // "Hero.csv" gives "Hero"; without it LastIndexOf returns -1 and Remove throws
        // ArgumentOutOfRangeException.
        string fileName = file.Name.Remove(file.Name.LastIndexOf(".csv", StringComparison.OrdinalIgnoreCase));
        StreamReader sr = null;
        FileStream fs = null;
        //为了解决客户端枚举类型为空时，导表脚本的BUG，第一次以utf8编码先将数据所有数据读出来，然后在根据utf16编码加载读出（加载很快，不认为有影响）
        string strUtf8 = string.Empty;
        try
        {
            try
            {
                // Only when the Id check is off is the whole file first read as UTF-8 into
                // strUtf8; closing that reader also closes its stream before the file is reopened
                // below.
                if (!ifCheckID)
                {
                    fs = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Delete | FileShare.ReadWrite);
                    sr = new StreamReader(fs, Encoding.UTF8);
                    strUtf8 = sr.ReadToEnd();
                    sr.Close();
                }
                fs = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Delete | FileShare.ReadWrite);

                // Encoding.Unicode is UTF-16 little-endian; every row parsed below comes from this
                // reader, not from the UTF-8 text.
                sr = new StreamReader(fs, Encoding.Unicode);

            }
            catch (IOException e)
            {
               // The rethrown IOException carries only the path and the inner stack trace as text,
               // not the inner exception object.
               throw  new IOException("读取文件出错：" + file.FullName + "\r\n" + e.StackTrace);
            }

            ConfigData data = ScriptableObject.CreateInstance<ConfigData>();

            // Row 1 holds the field names, row 2 the type names and row 3 remarks; data starts on
            // row 4.
            data.fieldNames = ReadLine(sr);

            data.text = strUtf8;

            // Every data row is indexed up to fieldCount. A row with fewer cells throws
            // IndexOutOfRangeException, which the FormatException handler below does not catch.
            int fieldCount = data.fieldNames.Length;
            // enumstring columns need t and ps.
            Type t = Type.GetType("ConfigSerData" + fileName);
            System.Reflection.PropertyInfo[] ps = new System.Reflection.PropertyInfo[fieldCount];
            string[] types = ReadLine(sr);
            data.fieldTypes = new int[fieldCount];

            // Type names are lower-cased before matching, so "Int" and "INT" both map to INT;
            // extra type cells beyond fieldCount are ignored, but fewer type cells than field
            // names throws.
            for (int i = 0; i < fieldCount; i++)
            {
                if (i < types.Length)
                {
                    switch (types[i].ToLower())
                    {
                        case "int":
                            data.fieldTypes[i] = ConfigDataType.INT;
                            break;
                        case "bool":
                            data.fieldTypes[i] = ConfigDataType.BOOL;
                            break;
                        case "float":
                            data.fieldTypes[i] = ConfigDataType.FLOAT;
                            break;
                        case "Float":
                            data.fieldTypes[i] = ConfigDataType.FLOAT;
                            break;
                        case "long":
                            data.fieldTypes[i] = ConfigDataType.LONG;
                            break;
                        case "double":
                            data.fieldTypes[i] = ConfigDataType.DOUBLE;
                            break;
                        case "string":
                            data.fieldTypes[i] = ConfigDataType.STRING;
                            break;
                        case "enum":
                            data.fieldTypes[i] = ConfigDataType.ENUM;
                            break;
                        case "enumstring":
                            data.fieldTypes[i] = ConfigDataType.ENUMString;
                            ps[i] = t.GetProperty(data.fieldNames[i]);
                            break;
                        case "array":
                            data.fieldTypes[i] = ConfigDataType.ARRAY;
                            break;
                        case "date":
                            data.fieldTypes[i] = ConfigDataType.DATETIME;
                            break;
                        case "custom":
                            data.fieldTypes[i] = ConfigDataType.CUSTOM;
                            break;
                        default:
                            // Any unrecognized name containing "[", such as "int[]", is treated as
                            // an array.
                            if (types[i].Contains("["))
                            {
                                data.fieldTypes[i] = ConfigDataType.ARRAY;
                            }
                            else
                            {
                                //ui配置中有大量注释，会提示错误，添加过滤
                                //和策划确认，直接去掉，跳过这个错误验证
                                if (!fileName.Equals("SkillLevel"))
	                            {
                                    Debug.LogError(file.FullName + "未识别的数据类型格式：\"" + types[i] + "\" 在第\"" + (i + 1) + "\"列");
	                            }
                                // Unknown columns are kept with the UNKNOWN type; the error is
                                // only logged, and not at all for SkillLevel.
                                data.fieldTypes[i] = ConfigDataType.UNKNOWN;

                            }
                            break;
                    }
                }
                else
                {
                    throw new Exception("列表错误，列数不对应。");
                }
            }

            // The remarks row is read only to move the reader past it.
            string[] remList = ReadLine(sr);

            List<ConfigSheetLine> lines = new List<ConfigSheetLine>();

            string[] cells;
            int crtLineIdx = 3; //第四行开始是数据
            // ReadLine returns null at end of file and also at the first empty line, so a blank
            // row ends the table and any rows after it are dropped.
            while ((cells = ReadLine(sr)) != null)
            {
                // crtLineIdx counts logical rows from 4; a row whose quoted cell spans several
                // physical lines still counts once, so reported numbers can fall behind the file's
                // line numbers.
                crtLineIdx++;
                ConfigSheetLine line = new ConfigSheetLine();
                line.InitLine(fieldCount);
                for (int i = 0; i < fieldCount; i++)
                {
                    try
                    {
                        line.SetData(cells[i], data.fieldTypes[i], i, data,ps);
                    }
                    catch (FormatException e)
                    {
                        // Only FormatException is rewrapped with table, row and column; other
                        // exceptions from SetData pass through unchanged.
                        throw new FormatException(file.Name + " 数据格式转换错误：第" + crtLineIdx + "行，第" + (i + 1) + "列\r\n" + e.StackTrace);
                    }
                }
                lines.Add(line);
            }
            data.data = lines.ToArray();

            //检测唯一性
            if (ifCheckID && !fileName.Equals("HeroPromote"))
            {
                CheckRepeatedId(data, fileName);
            }

            return ConfigParse.transSysConfig(data, fileName);
        }
        finally
        {
            try
            {
                // Close failures are swallowed, including the NullReferenceException when fs was
                // never opened, so an exception from the try block is the one that propagates.
                fs.Close();
                sr.Close();
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// Compares column 0 of every pair of rows with Equals, quadratic in the row count, and throws
    /// on the first duplicate pair. Reported rows add 4 to the zero-based indices: ids 5, 7, 5 give
    /// rows 4 and 6. Tables with zero or one row are not checked.
    /// </summary>
    static void CheckRepeatedId(ConfigData data , string fileName)
    {
        if (data.data != null && data.data.Length > 1 && data.fieldNames.Length > 0)
        {
            int l = data.data.Length;
            for (int i = 0; i < l ; i++)
            {
                for (int j = i + 1; j < l; j++)
                {
                    if (data.data[i].GetData(0, ConfigDataType.UNKNOWN).Equals(data.data[j].GetData(0, ConfigDataType.UNKNOWN)))
                    {

                        throw new Exception(fileName + "#重复的Id项：第" + (i + 3 + 1) + "行和第" + (j + 3 + 1) + "行");
                    }
                }
            }
        }
    }

    static SOBase ImportXml(FileInfo file)
    {
        Debug.Log("导入文件:" + file.Name + "......");
        string assetinfo = ConfigParse.ReadTextFile(file);
        string assetname = Path.GetFileNameWithoutExtension(file.Name);

        return ConfigParse.CreateConfigDataForXML(assetname, assetinfo);
    }


    /// <summary>
    /// Returns the cells of one logical row, or null at end of file or on an empty line. When the
    /// last cell opens a quote that IsFullLine finds unclosed, the following physical lines are
    /// appended with "\r\n" until it closes, which lets a quoted cell hold line breaks.
    /// </summary>
    static string[] ReadLine(StreamReader sr)
    {
        string line = sr.ReadLine();
        if (!string.IsNullOrEmpty(line))
        {
            bool isFullLine = false;
            while ((!isFullLine) && (line != null))
            {
                if ((isFullLine) && (line == string.Empty))
                {
                    line = line + "\r\n";
                }
                else if (IsFullLine(line))
                {
                    isFullLine = true;
                }
                else
                {
                    string nextLine = sr.ReadLine();
                    line = line + "\r\n" + (nextLine ?? string.Empty);
                }
            }
        
            // Cells starting with a quote lose their first and last character and have doubled
            // quotes reduced to one, so a cell written as "x""y" with its quotes becomes x"y.
            string[] strs = line.Split('\t');

            for (int k = 0; k < strs.Length; k++)
            {
                string item = strs[k];
                if (item.IndexOf("\"") == 0)
                {
                    item = item.Substring(1, item.Length - 2);
                    item = item.Replace("\"\"", "\"");
                }
                strs[k] = item;
            }

            return strs;
        }
        return null;
    }

    /// <summary>
    /// Unquotes cells as ReadLine does, but each entry of _configLines is one row and entries are
    /// never joined; the end of the array or an empty entry returns null, so here too a blank row
    /// ends the table.
    /// </summary>
    string[] ReadStrLine()
    {
        if (_readIndex >= _configLines.Length)
        {
            return null;
        }
        string line = _configLines[_readIndex];
        _readIndex++;
        if (string.IsNullOrEmpty(line))
        {
            return null;
        }
        string[] strs = line.Split('\t');

        //处理单元格中如果有换行符
        for (int k = 0; k < strs.Length; ++k)
        {
            string item = strs[k];
            if (item.IndexOf("\"") == 0)
            {
                item = item.Substring(1, item.Length - 2);
                item = item.Replace("\"\"", "\"");
            }
            strs[k] = item;
        }

        return strs;
    }

    /// <summary>
    /// Only the last tab-separated cell is examined. It is complete when it is empty, does not
    /// start with a quote, or has a single closing quote after the opening one; doubled quotes are
    /// skipped as escapes. After the last tab, "x""y is incomplete, while "x""y" is complete.
    /// </summary>
    static bool IsFullLine(string line)
    {
        int index = line.LastIndexOf('\t') + 1;
        char[] charArray = line.ToCharArray();

        if (index >= charArray.Length || charArray[index] != '"')
        {
            return true;
        }

        for (int i = index + 1; i < charArray.Length; ++i)
        {
            if (charArray[i] == '"')
            {
                if (i + 1 < charArray.Length && charArray[i + 1] == '"')
                {
                    ++i;
                }
                else
                {
                    return true;
                }
            }
        }
        return false;
    }

    public IEnumerator LoadConfigBack(byte[] bytes)
    {
        Util._MaskData(bytes);
        AssetBundleCreateRequest o = AssetBundle.LoadFromMemoryAsync(bytes);
        yield return o;
        // Parsing runs in a second coroutine, started once the asynchronous bundle load has
        // finished.
        this.StartCoroutine(LoadConfigBack(o));
    }

    IEnumerator LoadConfigBack(AssetBundleCreateRequest o)
    {
        AssetBundle assetBundle = o.assetBundle;
        // All assets are loaded at once; each asset's ToString text is parsed as one table named
        // after the asset.
        _configs = assetBundle.LoadAllAssets();

        foreach (UnityEngine.Object obj in _configs)
        {
            _configtxt = obj.ToString();

            SOBase soConfig = null;
            // WordFilter is stored as raw text in a plain SOBase, with no table parsing.
            if (obj.name  == "WordFilter") {
                soConfig = new SOBase();
                soConfig.text = _configtxt;
            }else{
                soConfig = ReadTxtConfig(obj.name);
            }
                    


            if (soConfig != null)
            {
                Singleton<ConfigManager>.Instance.configs.Add(obj.name, soConfig);
                _handledCount++;
            }
        }

        Debug.Log("LoadConfigBack() _handledCount=" + _handledCount);
        // Unload(false) frees the bundle but keeps the loaded assets; the counter and buffers are
        // then cleared, and the flag lets Update finish the load.
        assetBundle.Unload(false);
        _handledCount = 0;
        _configs = null;
        assetBundle = null;
        _configtxt = null;
        _isLoadConfigComplete = true;
        yield break;
    }

    SOBase ReadTxtConfig(string cfgName)
    {
        // The text must use CRLF line endings; text with bare LF stays a single row.
        _configLines = Regex.Split(_configtxt, "\r\n");
        _readIndex = 0;
        return ImportStrConfig(cfgName);
    }

    /// <summary>
    /// Same layout as ImportCsv, with these differences: unknown types stay 0 silently, and the Id
    /// check covers every table.
    /// </summary>
    public SOBase ImportStrConfig(string cfgName)
    {
        try
        {
            ConfigData data = ScriptableObject.CreateInstance<ConfigData>();
            // Reads through the cursor set up by ReadTxtConfig, so that setup must come first for
            // the same text.
            data.fieldNames = ReadStrLine();

            data.text = string.Empty;

            int fieldCount = data.fieldNames.Length;
            System.Type t = System.Type.GetType("ConfigSerData" + cfgName);
            System.Reflection.PropertyInfo[] ps = new System.Reflection.PropertyInfo[fieldCount];

            string[] types = ReadStrLine();
            data.fieldTypes = new int[fieldCount];

            for (int i = 0; i < fieldCount; i++)
            {
                if (i < types.Length)
                {
                    switch (types[i].ToLower())
                    {
                        case "int":
                            data.fieldTypes[i] = ConfigDataType.INT;
                            break;
                        case "bool":
                            data.fieldTypes[i] = ConfigDataType.BOOL;
                            break;
                        case "float":
                            data.fieldTypes[i] = ConfigDataType.FLOAT;
                            break;
                        case "Float":
                            data.fieldTypes[i] = ConfigDataType.FLOAT;
                            break;
                        case "long":
                            data.fieldTypes[i] = ConfigDataType.LONG;
                            break;
                        case "double":
                            data.fieldTypes[i] = ConfigDataType.DOUBLE;
                            break;
                        case "string":
                            data.fieldTypes[i] = ConfigDataType.STRING;
                            break;
                        case "enum":
                            data.fieldTypes[i] = ConfigDataType.ENUM;
                            break;
                        case "enumstring":
                            data.fieldTypes[i] = ConfigDataType.ENUMString;
                            ps[i] = t.GetProperty(data.fieldNames[i]);
                            break;
                        case "array":
                            data.fieldTypes[i] = ConfigDataType.ARRAY;
                            break;
                        case "date":
                            data.fieldTypes[i] = ConfigDataType.DATETIME;
                            break;
                        case "custom":
                            data.fieldTypes[i] = ConfigDataType.CUSTOM;
                            break;
                        default:
                            if (types[i].Contains("["))
                            {
                                data.fieldTypes[i] = ConfigDataType.ARRAY;
                            }
                            break;
                    }
                }
                else
                {
                    throw new Exception("列表错误，列数不对应。");
                }
            }

            string[] remList = ReadStrLine();

            List<ConfigSheetLine> lines = new List<ConfigSheetLine>();

            string[] cells;
            int crtLineIdx = 3; //第四行开始是数据
            while ((cells = ReadStrLine()) != null)
            {
                crtLineIdx++;
                ConfigSheetLine line = new ConfigSheetLine();
                line.InitLine(fieldCount);
                for (int i = 0; i < fieldCount; i++)
                {
                    try
                    {
                        line.SetData(cells[i], data.fieldTypes[i], i, data, ps);
                    }
                    catch (FormatException e)
                    {
                        throw new FormatException(cfgName + " 配置数据格式转换错误：第" + crtLineIdx + "行，第" + (i + 1) + "列\r\n" + e.StackTrace);
                    }
                }
                lines.Add(line);
            }
            data.data = lines.ToArray();

            //检测唯一性
            CheckRepeatedId(data, cfgName);

            return ConfigParse.transSysConfig(data, cfgName);
        }
        finally
        {

        }
    }

    void loadConfigComplete()
    {
        try
        {
            // Errors from language parsing or resource setup are logged, and loadComplete is still
            // set so startup continues.
            Lang.Parse();

            SingletonSpawningMonoBehaviour<ResourceManager>.Instance.InitUnloadResDic();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }

        loadComplete = true;
    }

    void Update()
    {
        // The flag is cleared first so the post-load step runs only once.
        if (loadConfigFromAssetbundle && _isLoadConfigComplete)
        {
            _isLoadConfigComplete = false;
            loadConfigComplete();
        }
    
        // Both steps can happen in the same frame; after Complete fires the callbacks, Destroy
        // removes this component so Update stops running.
        if (loadComplete)
        {
			Complete();
			GameObject.Destroy(this);
		}
	}

	public void AddCompleteCallback(Util.CallbackTrigger callback)
	{
		// Callbacks are combined into one multicast delegate and run in registration order.
		if(_completeHanlder == null)
			_completeHanlder =  callback;
		else
			_completeHanlder +=  callback;
	}
	
	private void Complete()
	{
		if(_completeHanlder != null)
		{
			// If one callback throws, the later ones in the chain do not run; the exception is
			// logged and the whole chain is dropped.
			try
			{
				_completeHanlder();
			}catch(Exception e)
			{
				Log.Exception(e);
			}
			
			_completeHanlder = null;
		}
	}
}
