/*
 * Picks a random image address on Awake, asks the tagged download manager to fetch it into _tex
 * whenever enabled, and cancels that download by filename when disabled.
 */
using UnityEngine;

public class csTestDownloadImageItem : MonoBehaviour {

    [SerializeField]
    private UITexture _tex;

    private csDownloadManager _dlmgr;

    private string _url = string.Empty;
    private string _filename = string.Empty;

    private void Awake()
    {
        // Range(1,30) on ints yields 1 to 29, padded to five digits, e.g. 7 gives 00007.
        string r = Random.Range(1,30).ToString("D5");
        _url = "http://images.sample-host.example/storage/item/1" + r +".png";
        _filename = csAssistFunc.ConvertUrlImageToFilename(_url);
    }


    void OnEnable()
    {
        Debug.Log("ON");

        // The manager is searched for by tag only until found; if it is missing, the item stays
        // blank and the search repeats on the next enable.
        if (_dlmgr == null)
        {
            GameObject go = GameObject.FindGameObjectWithTag("ImageDownloader");

            if (go != null)
            {
                _dlmgr = go.GetComponent<csDownloadManager>();
            }
        }

        if (_dlmgr != null)
        {
            _dlmgr.addDownloadTexture(_url, _filename, _tex);
        }
        
    }


    void OnDisable()
    {
        Debug.Log("OFF");

        if (_dlmgr != null)
        {
            _dlmgr.stopDownloadTexture(_filename);
        }
    }
}
