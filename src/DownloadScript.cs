using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 下载新版本安装包，保存到persistentDataPath后请求安卓安装
/// </summary>
public class DownloadScript : SingletonMonoBehavior<DownloadScript>
{
    //下载进度条
    public Slider downloadSlider;

    public void DownLoadClick(string url)
    {
        StartCoroutine(DownLoad(url));
    }

    private IEnumerator DownLoad(string url)
    {
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            downloadSlider.value = www.progress;
            yield return 0;
        }
        downloadSlider.value = www.progress;
        if (www.error != null)
        {
            Debug.LogError("下载失败 ===> " + url + " : " + www.error);
            yield break;
        }
        string path = Path.Combine(Application.persistentDataPath, Path.GetFileName(new Uri(url).AbsolutePath));
        File.WriteAllBytes(path, www.bytes);
        Debug.Log("下载完成 ===> " + path);
        if (Application.platform == RuntimePlatform.Android)
        {
            InstallApk(path);
        }
    }

    /// <summary>
    /// 调用安卓安装apk
    /// </summary>
    private void InstallApk(string path)
    {
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject uri = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", "file://" + path);
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", "android.intent.action.VIEW");
        intent.Call<AndroidJavaObject>("setDataAndType", uri, "application/vnd.android.package-archive");
        intent.Call<AndroidJavaObject>("addFlags", 268435456);
        activity.Call("startActivity", intent);
    }
}
