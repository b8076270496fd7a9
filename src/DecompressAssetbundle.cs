/*
 * Unpacks a bundle file that carries many smaller bundles as text assets, plus a DataList asset
 * that lists them with versions. The constructor opens the source file and sets state to Inited or
 * Failed. StartDecompress, run as a coroutine, compares DataList with the local list for the given
 * list type. It writes every entry that is new or newer to temporaryCachePath/_UABs/<key>.uab,
 * saves the merged local list and unloads the source. Callers poll state until it reads Successed
 * or Failed.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;

public class DecompressAssetbundle{

    private const string DATA_LIST = "DataList";
    public enum DecompressState{
        None,
        Inited,
        Decompressing,
        Successed,
        Failed
    }

    public DecompressState state{get;private set;}

    string _sourcePath;
    AssetBundle _sourceAssetbundle;

    public DecompressAssetbundle(string sourcePath){
        state = DecompressState.None;
        this._sourcePath = sourcePath;
        _Init();
    }

    void _Init(){
        if(!File.Exists(_sourcePath)){
            state = DecompressState.Failed;
            return;
        }
        _sourceAssetbundle = AssetBundle.CreateFromFile(_sourcePath);
        if(_sourceAssetbundle == null){
            state = DecompressState.Failed;
            return;
        }
        state = DecompressState.Inited;
    }

    public IEnumerator StartDecompress(UabInfoListType listType){
        Debug.Log("Start Decompressing "+_sourcePath);

        if(_sourceAssetbundle == null){
            Debug.Log("Source Assetbundle is Null!");
            state = DecompressState.Failed;
            yield break;
        }
        TextAsset asset = _sourceAssetbundle.Load(DATA_LIST) as TextAsset;
        if(asset == null){
            Debug.Log("Source Assetbundle Load DataList failed!");
            _sourceAssetbundle.Unload(true);
            state = DecompressState.Failed;
            yield break;
        }
        var dataList = new UabInfoList();
        dataList.LoadFromMemorry(asset.text);
        yield return null;

        var localDataList =new UabInfoList();
        localDataList.LoadFromLocal(Singleton<UabManager>.Instance().LocalUabInfoListPaths[(int)listType]);

        string baseDir = Path.GetFullPath(Path.Combine(Application.temporaryCachePath,"_UABs"));
        string basePrefix = baseDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

        foreach(var dataInfo in dataList.UABs)
        {
            // Copied only when the local list lacks the key or holds a lower version: remote 5
            // over local 4 is written, remote 4 over local 4 is skipped.
            if(!localDataList.UABs.ContainsKey(dataInfo.Key) || localDataList.UABs[dataInfo.Key].Version < dataInfo.Value.Version){
                // The asset is looked up by the file-name part of the key. A missing asset is
                // skipped without failing the run, and its local record stays as it was.
                TextAsset currentData = _sourceAssetbundle.Load(System.IO.Path.GetFileName(dataInfo.Key)) as TextAsset;
                if(currentData == null){
                    continue;
                }
                string toPath = Path.Combine(Application.temporaryCachePath,Path.Combine("_UABs",dataInfo.Key+".uab"));
                toPath = Path.GetFullPath(toPath);
                // Keys that resolve outside the _UABs folder after GetFullPath, for example
                // through "..", are skipped. basePrefix ends with a separator, so a sibling folder
                // such as "_UABsX" does not pass.
                if(!toPath.StartsWith(basePrefix, StringComparison.Ordinal)){
                    Debug.Log("Skip Assetbundle outside cache folder: "+dataInfo.Key);
                    continue;
                }
                string dir = Path.GetDirectoryName(toPath);
                try{
                    if(!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory (dir);
                    }
                    FileStream fs = new FileStream(toPath,FileMode.Create);
                    fs.Write(currentData.bytes,0,currentData.bytes.Length);
                    fs.Flush();
                    fs.Close();
                    // The local record is replaced only after the file is written. A failed write
                    // exits before Save, so the local list on disk is left unchanged.
                    dataInfo.Value.isDownLoad = 1;
                    localDataList.UABs[dataInfo.Key] = dataInfo.Value;
                    Debug.Log("Save Assetbundle Successed! toPath:"+toPath);
                }catch(Exception e){
                    Debug.Log("Save Assetbundle Failed! toPath:"+toPath + " | Exception:" + e.ToString());
                    _sourceAssetbundle.Unload(true);
                    state = DecompressState.Failed;
                    yield break;
                }
            }
            // Yields once per entry so a long list is spread across frames.
            yield return null;
        }
        yield return null;

        _sourceAssetbundle.Unload(true);
        localDataList.Save("");
        state = DecompressState.Successed;
        Debug.Log("End Decompressing "+_sourcePath);
    }
}
