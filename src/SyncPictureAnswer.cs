/*
 * Builds a level answer config and uploads stored level configs, each with its two pictures, one
 * at a time. StartUpLoad pops a file name from the stack, reads that config and derives its
 * picture paths, then OnUpLoad sends them. Each success callback starts the next upload, so a
 * failure stops the chain. Uploaded configs are gathered so that RecodeFinishConfig can write them
 * as one comma-joined file.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using System.Text;
using System.Linq;

[Serializable]
public class SyncPictureAnswer
{
    readonly string uploadConfigPath = Application.persistentDataPath + "/F1_LevelConfig";
    readonly string uploadPicturePath = Application.persistentDataPath + "/F1_Pictures";
    readonly string finishConfigPath = Application.persistentDataPath + "/finish_config";
    LevelResConfig levelResConfig;
    GameObject obj;
    private Stack<string> fileNames;
    private int uploadCount = 0;
    List<string> finishConfig;

    public SyncPictureAnswer(GameObject obj)
    {
        this.obj = obj;
        levelResConfig = new LevelResConfig();
        fileNames = new Stack<string>();
        finishConfig = new List<string>();
    }

    public void RecodeFinishConfig()
    {
        // When nothing has been uploaded, no write happens and any earlier file is left as it was.
        if (finishConfig.Count > 0)
        {
            File.WriteAllText(finishConfigPath, string.Join(",", finishConfig));
        }
    }

    public void AddAnswer(Vector2[] answerPos)
    {
        levelResConfig = new LevelResConfig();
        // The two empty picture entries come first, so paths later passed to SetPictures land at
        // indices 2 and 3.
        levelResConfig.Pictures.Add("");
        levelResConfig.Pictures.Add("");
        for (int i = 0; i < answerPos.Length; i++)
        {
            // Each answer point becomes a pair whose ends are equal, so (3,4) gives [(3,4),(3,4)].
            var posPair = new Vector2[2];
            posPair[0] = answerPos[i];
            posPair[1] = answerPos[i];
            LevelItemPos pos = new LevelItemPos() {Pos = posPair};
            levelResConfig.ItemsPos.Add(pos);
        }
        
        string json = LevelResConfig.ConvertToJson(levelResConfig).ToString();
        byte[] bytes = Encoding.ASCII.GetBytes(json);

        File.WriteAllBytes(Application.persistentDataPath + "/test_upload", bytes);
        
    }

    public void UpLoadLevels()
    {
    }

    private void StartUpLoad()
    {
        if (fileNames.Count > 0)
        {
            var fileName = fileNames.Pop();
            var configBytes = File.ReadAllBytes(uploadConfigPath + "/" + fileName);
            string config = Encoding.UTF8.GetString(configBytes);
            // For a file named L1, the pictures are F1_Pictures/L1_a.png and F1_Pictures/L1_b.png.
            string pic1 = string.Format("{0}/{1}_a{2}", uploadPicturePath, fileName, ".png");
            string pic2 = string.Format("{0}/{1}_b{2}", uploadPicturePath, fileName, ".png");

            OnUpLoad(config, pic1, pic2);
            
            // The config is recorded as soon as the request is sent, before its result is known.
            finishConfig.Add(config);
        }
    }

    void OnUpLoad(string config, string pic1, string pic2)
    {
        // Only the config's ext array is passed to the upload request.
        var levelConfig = JSON.Parse(config)["ext"].AsArray;
        ApiUploadLevel uploadLevel = new ApiUploadLevel(obj,levelConfig);
        uploadLevel.AddPics(pic1, pic2);
        uploadLevel.OnSuccess = OnUploadSuccess;
        uploadLevel.OnError = OnUploadFail;
        uploadLevel.Request();
    }

    void OnUploadSuccess(string data)
    {
        Debug.Log("Upload response:" + data);
        // The next upload starts before this one is counted, and the chain ends once the stack is
        // empty.
        StartUpLoad();
        uploadCount++;
        Debug.Log("upload success total count -> " + uploadCount);
    }

    void OnUploadFail(string error)
    {
        // Nothing starts another upload here, so the remaining file names stay on the stack.
        Debug.Log("Upload error:" + error);
    }
    
    public void SetPictures(string firstPic, string secondPic)
    {
        Debug.Log("Set first:" + firstPic);
        Debug.Log("Set second:" + secondPic);
        levelResConfig.Pictures.Add(firstPic);
        levelResConfig.Pictures.Add(secondPic);
    }
    
}
