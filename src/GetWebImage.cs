/*
 * Loads an image from a URL into a UITexture on this object. Setting url starts a download only
 * when the value changes. finish reports completion.
 */
using UnityEngine;
using System.Collections;

public class GetWebImage : MonoBehaviour
{
    private Material material = null;
    bool loading = false;
    bool init = false;

    private string _url;
    public string url
    {
        get
        {
            return _url;
        }
        set
        {
            // init becomes true on any assignment, even an unchanged value.
            init = true;

            if (_url != value)
            {
                _url = value;
                loading = true;
                // Runs on Game's coroutine host, not on this component, so the download can
                // outlive it; this is why _download checks this == null.
                Game.Instance().StartCoroutine (_download());
            }
        }
    }

    public bool finish
    {
        get
        {
            // After a failed download loading stays true, so finish remains false.
            if (init == true && _url != string.Empty && loading == false)
            {
                return true;
            }
            return false;
        }
    }

    private IEnumerator _download()
    {
        // Kept so that a download for a replaced URL is discarded.
        string requestedUrl = _url;
        WWW www = new WWW(requestedUrl);
        yield return www;
        // Stops if this component was destroyed during the download, if url was changed meanwhile,
        // or if the request returned an error.
        if (this == null || requestedUrl != _url || (www.error != null && www.error.Length > 0))
        {
            yield break;
        }
        if (material == null)
        {
            // Created once and reused for later URLs.
            material = new Material(Shader.Find("Unlit/Transparent Colored"));
        }
        material.mainTexture = www.texture;

        UITexture tex = gameObject.GetComponent<UITexture> ();
        if (tex == null) {
            tex = gameObject.AddComponent<UITexture>();
        }
        tex.material = material;
        tex.MarkAsChanged();

        loading = false;
    }
}
