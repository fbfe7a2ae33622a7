/*
 * Saves progress as a screenshot PNG plus an entry in a JSON list held in PlayerPrefs. Save plays
 * a sound, starts SaveCoroutine and spawns savingImage. The coroutine waits for the end of the
 * frame, writes the capture under persistentDataPath, appends a SaveData naming the active scene,
 * trims the list to MaxSaves and stores it. LoadSaveDataList returns the stored list or an empty
 * one, and PrintAllSaves logs each entry numbered from 1.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using CriWare;


[System.Serializable]
public class SaveData
{
    public string sceneName;
    public string dateTime;
    public string screenshotPath;
    public string locationId;
}

[System.Serializable]
public class SaveDataList
{
    public List<SaveData> saves = new List<SaveData>();
}

public class SaveManager : MonoBehaviour
{
    public GameObject savingImage;
    private const string SaveKey = "SaveDataList";
    private const int MaxSaves = 15;

    public CriAtomSource sound;

    void Awake()
    {
        sound = GetComponent<CriAtomSource>();
    }

    public void Save()
    {
        // A set directlyLoaded flag uses up this call: the flag is cleared and nothing is saved.
        if(GameStateManager.I.directlyLoaded == true)
        {
            GameStateManager.I.SetDirectlyLoaded(false);
            return;
        }

        sound.Play();

        StartCoroutine(SaveCoroutine());
        Instantiate(savingImage, Vector3.zero ,Quaternion.identity);
    }

    System.Collections.IEnumerator SaveCoroutine()
    {
        // CaptureScreenshotAsTexture needs the frame fully rendered, which is why the coroutine
        // waits for the end of the frame.
        yield return new WaitForEndOfFrame();

        Texture2D screenshot = ScreenCapture.CaptureScreenshotAsTexture();

        // File names go down to the millisecond, so two saves within the same second keep their
        // own PNGs.
        string dateTime = System.DateTime.Now.ToString("yyyyMMdd_HHmmss_fff");
        string fileName = "save_" + dateTime + ".png";
        string path = Path.Combine(Application.persistentDataPath, fileName);

        byte[] pngBytes = screenshot.EncodeToPNG();
        File.WriteAllBytes(path, pngBytes);

        Debug.Log("スクリーンショット保存: " + path);
        Destroy(screenshot);

        SaveDataList list = LoadSaveDataList();

        SaveData data = new SaveData();
        data.sceneName = SceneManager.GetActiveScene().name;
        // This is a second clock reading in another format, so it may differ slightly from the
        // stamp in the file name.
        data.dateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        data.screenshotPath = path;

        // locationId を保存
        data.locationId = SceneManager.GetActiveScene().name;

        list.saves.Add(data);

        // 上限数
        while (list.saves.Count > MaxSaves)
        {
            // New entries are appended, so index 0 is the oldest. Saving a sixteenth entry drops
            // the first one and deletes its PNG if the file still exists.
            string oldPath = list.saves[0].screenshotPath;
            if (File.Exists(oldPath))
                File.Delete(oldPath);

            list.saves.RemoveAt(0);
        }

        // The whole list is rewritten under SaveKey, and PlayerPrefs.Save writes it to disk
        // immediately.
        string json = JsonUtility.ToJson(list);
        PlayerPrefs.SetString(SaveKey, json);
        PlayerPrefs.Save();

        Debug.Log("セーブ完了: Scene=" + data.sceneName + " / Location=" + data.locationId + " / Date=" + data.dateTime);
    }

    private SaveDataList LoadSaveDataList()
    {
        if (PlayerPrefs.HasKey(SaveKey))
        {
            string json = PlayerPrefs.GetString(SaveKey);
            return JsonUtility.FromJson<SaveDataList>(json);
        }
        return new SaveDataList();
    }

    public void PrintAllSaves()
    {
        SaveDataList list = LoadSaveDataList();
        for (int i = 0; i < list.saves.Count; i++)
        {
            Debug.Log($"[{i + 1}] {list.saves[i].sceneName} - {list.saves[i].dateTime} - {list.saves[i].screenshotPath}");
        }
    }
}
