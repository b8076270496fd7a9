/*
 * Renders card images to PNG files, one card at a time. Start waits for the game and the card
 * table, queues card ids according to CaptureMode, and sets up the shared remote card view and the
 * output folder. Update moves the next id into that view only after the previous card was saved,
 * and every 101 frames it starts SavePng, which renders the camera and writes the file.
 * _savedInThisFrame links the two: Update clears it when it shows a card, and SavePng sets it
 * after writing.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class CardCapture : MonoBehaviour
{
    private UIRemoteCard _remoteCard;
    /// <summary>
    /// Queue of ids still to capture; Update takes them from the front.
    /// </summary>
    private List<int> _CardIds = new List<int>();
    /// <summary>
    /// Starts equal to _lastCardId (-1), so SavePng writes nothing until Update has shown a card.
    /// </summary>
    private int _currentCardId = -1;
    private int _lastCardId = -1;
    private bool _updatedInThisFrame;
    /// <summary>
    /// Starts true so Update can show the first card without waiting for a save.
    /// </summary>
    private bool _savedInThisFrame = true;
    /// <summary>
    /// Absolute output folder set in Start; file names are appended with no separator, so the path
    /// relies on its trailing slash.
    /// </summary>
    private string _cardImagesPath;
    public Camera m_kCamera;
    /// <summary>
    /// Counts frames despite its name: Update adds one per call, not elapsed time.
    /// </summary>
    private float fTime = 0.0f;

    public enum CaptureType
    {
        SingleCard = 0,
        AllCards = 1,
        Diamond = 2,
        Gold = 3,
        Silver = 4,
        Black = 5,
        White = 6
    }

    public enum CardAdvancedLevelType
    {
        Lv0 = 0,
        Lv1 = 1,
        Lv2 = 2,
        Lv3 = 3
    }

    /// <summary>
    /// SingleCard queues SingleCardId alone, AllCards queues every card, and the other values queue
    /// the cards of one quality.
    /// </summary>
    public CaptureType CaptureMode;
    /// <summary>
    /// Cast to int and passed as the third Card argument for every captured card.
    /// </summary>
    public CardAdvancedLevelType CardAdvancedLevel;
    public int SingleCardId = 1;
    /// <summary>
    /// Pixel size of both the render texture and the PNG.
    /// </summary>
    public int CaptureWidth = 343;
    public int CaptureHeight = 483;

    private IEnumerator Start()
    {
        if (Game.Instance() == null)
        {
            gameObject.AddComponent<Game>();
        }

        while (!Game.Instance().IsInitialized)
        {
            yield return null;
        }

        // The card table must be loaded before m_kItems is enumerated below.
        while (!CSVCard.IsAssetPreloaded())
        {
            yield return null;
        }

        switch (CaptureMode)
        {
            case CaptureType.SingleCard:
                _CardIds.Add(SingleCardId);
                break;
            case CaptureType.AllCards:
                foreach (KeyValuePair<int, CSVCard.Item> cardPair in CSVCard.Instance().m_kItems)
                {
                    _CardIds.Add(cardPair.Key);
                }
                break;
            case CaptureType.Diamond:
                foreach(KeyValuePair<int, CSVCard.Item> kvp in CSVCard.Instance().m_kItems)
                {
                    CSVCard.Item cItem = kvp.Value;
                    if(cItem.nQuality == (int)CSVCard.EQuality.ECard_QUALITY_DIAMOND)
                    {
                        // The quality modes skip cards whose nUncommon is 2 or 3; SingleCard and
                        // AllCards apply no such filter.
                        if(cItem.nUncommon != 2
                            && cItem.nUncommon != 3)
                        {
                            _CardIds.Add(kvp.Key);
                        }
                    }
                }
                break;
            case CaptureType.Gold:
                foreach(KeyValuePair<int, CSVCard.Item> kvp in CSVCard.Instance().m_kItems)
                {
                    CSVCard.Item cItem = kvp.Value;
                    if(cItem.nQuality == (int)CSVCard.EQuality.ECard_QUALITY_GOLD)
                    {
                        if(cItem.nUncommon != 2
                            && cItem.nUncommon != 3)
                        {
                            _CardIds.Add(kvp.Key);
                        }
                    }
                }
                break;
            case CaptureType.Silver:
                foreach(KeyValuePair<int, CSVCard.Item> kvp in CSVCard.Instance().m_kItems)
                {
                    CSVCard.Item cItem = kvp.Value;
                    if(cItem.nQuality == (int)CSVCard.EQuality.ECard_QUALITY_SLIVER)
                    {
                        if(cItem.nUncommon != 2
                            && cItem.nUncommon != 3)
                        {
                            _CardIds.Add(kvp.Key);
                        }
                    }
                }
                break;
            case CaptureType.Black:
                foreach(KeyValuePair<int, CSVCard.Item> kvp in CSVCard.Instance().m_kItems)
                {
                    CSVCard.Item cItem = kvp.Value;
                    if(cItem.nQuality == (int)CSVCard.EQuality.ECard_QUALITY_BLACK)
                    {
                        if(cItem.nUncommon != 2
                            && cItem.nUncommon != 3)
                        {
                            _CardIds.Add(kvp.Key);
                        }
                    }
                }
                break;
            case CaptureType.White:
                foreach(KeyValuePair<int, CSVCard.Item> kvp in CSVCard.Instance().m_kItems)
                {
                    CSVCard.Item cItem = kvp.Value;
                    if(cItem.nQuality == (int)CSVCard.EQuality.ECard_QUALITY_WHITE)
                    {
                        if(cItem.nUncommon != 2
                            && cItem.nUncommon != 3)
                        {
                            _CardIds.Add(kvp.Key);
                        }
                    }
                }
                break;
            default:
                Debug.LogError("Invalid card capture type!");
                break;
        }

        // _CardIds is filled before _remoteCard is set, with no yield in between, so Update never
        // dequeues while _remoteCard is still null.
        _remoteCard = UICardFactory.GetUIRemoteCard();
        _remoteCard.transform.parent = gameObject.transform;
        // Dividing by 0.6 scales the card by about 1.67.
        _remoteCard.transform.localScale = Vector3.one / 0.6f;
        _remoteCard.gameObject.SetActive(true);

        // dataPath is the Assets folder, so ../../ places _CardCapture beside the project folder;
        // for example, C:/Work/Game/Assets gives C:/Work/_CardCapture/.
        _cardImagesPath = System.IO.Path.GetFullPath(Application.dataPath + @"/../../_CardCapture/");

        if (!Directory.Exists(_cardImagesPath))
        {
            Directory.CreateDirectory(_cardImagesPath);
        }

        m_kCamera.gameObject.transform.localPosition += new Vector3(0.0f, 0.0f, -0.5f);
    }

    private void Update()
    {
        if (Game.Instance() == null)
        {
            return;
        }

        if (!Game.Instance().IsInitialized)
        {
            return;
        }

        // Looked up by name every frame and hidden whenever it is active, so it stays out of the
        // rendered image.
        GameObject kObj = GameObject.Find("UI_CommandHelper_Prefab(Clone)");

        if (kObj != null)
        {
            if (kObj.activeSelf)
            {
                kObj.SetActive(false);
            }
        }

        fTime += 1;

        // On the 101st frame the counter resets and starts SavePng, so at 60 fps an attempt starts
        // about every 1.7 s, and each attempt then waits 2 s more.
        if (fTime > 100)
        {
            fTime = 0;
            StartCoroutine("SavePng");
        }

        // Holds the current card on screen until SavePng has written it.
        if (!_savedInThisFrame)
        {
            return;
        }

        if (_CardIds.Count > 0)
        {
            // When the queue is empty, the last card stays shown and later SavePng runs find no
            // change.
            _currentCardId = _CardIds[0];
            _CardIds.RemoveAt(0);

            Card card = new Card(_currentCardId, 1, (int) CardAdvancedLevel);
            _remoteCard.SetReomoteCard(card);
            _updatedInThisFrame = true;
            _savedInThisFrame = false;
        }
    }

    private void LateUpdate()
    {
    }

    IEnumerator SavePng()
    {
        yield return new WaitForSeconds(2.0f);
        // Skips the capture when the shown card is the one already written.
        if (_lastCardId != _currentCardId)
        {
            _lastCardId = _currentCardId;
            // 24-bit depth buffer; the PNG is RGB24 and has no alpha.
            RenderTexture rt = new RenderTexture(CaptureWidth, CaptureHeight, 24);
            m_kCamera.targetTexture = rt;
            Texture2D screenShot = new Texture2D(CaptureWidth, CaptureHeight, TextureFormat.RGB24, false);
            m_kCamera.Render();
            // ReadPixels copies from RenderTexture.active, so rt is made active first; both
            // targets are then cleared so the camera renders to the screen again.
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, CaptureWidth, CaptureHeight), 0, 0);
            m_kCamera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);

            byte[] bytes = screenShot.EncodeToPNG();

            string cardName = null;
            // Files are named by card name, so cards that share a name overwrite each other.
            CSVCard.Instance().GetName(_currentCardId, out cardName);

            string filename = string.Format("{0}{1}.png", _cardImagesPath, cardName);
            File.WriteAllBytes(filename, bytes);
            // Lets Update show the next queued card.
            _savedInThisFrame = true;
        }
    }
}
