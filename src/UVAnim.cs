/*
 * Plays a sprite-sheet animation by moving the _MainTex offset across a grid of colCount by
 * rowCount cells, starting from the cell at colNumber and rowNumber. Start scales the texture to
 * one cell, then runs a coroutine that shows a new cell every 1/fps seconds.
 */
using UnityEngine;
using System.Collections;

class UVAnim : MonoBehaviour
{
    public int colCount = 4;
    public int rowCount = 4;
    public int rowNumber = 0; //Zero Indexed
    public int colNumber = 0; //Zero Indexed
    public int totalCells = 4;
    public float fps = 24f;
    public int repeat = 0;
    public bool destroyGameObjectAfterRepeat = false;

    float sizeX;
    float sizeY;

    IEnumerator _DoAnim()
    {
        var step = new WaitForSeconds(1.0f / fps);
        int index = 0;
        // repeat counts full passes over totalCells. After the last pass the texture scale is set
        // to zero, this component is removed, and the GameObject is optionally destroyed.
        while (repeat > 0)
        {
            SetSpriteAnimation(index);
            index++;
            if (index == totalCells)
            {
                index = 0;
                --repeat;
            }
            yield return step;
        }

        renderer.material.SetTextureScale("_MainTex", Vector2.zero);
        Destroy(this);
        if (destroyGameObjectAfterRepeat)
        {
            Destroy(gameObject);
        }
    }

    private IEnumerator _DoAnimNoStop()
    {
        var step = new WaitForSeconds(1.0f / fps);
        int index = 0;
        for (; ; )
        {
            // The index is advanced before it is shown, so the first frame displayed is cell 1.
            ++index;
            index = index % totalCells;
            SetSpriteAnimation(index);
            yield return step;
        }
    }

    // Use this for initialization
    void Start()
    {
        sizeX = 1.0f / colCount;
        sizeY = 1.0f / rowCount;
        renderer.material.SetTextureScale("_MainTex", new Vector2(sizeX, sizeY));
        // A repeat of zero or less selects the endless loop.
        if (repeat > 0)
        {
            StartCoroutine(_DoAnim());
        }
        else
        {
            StartCoroutine(_DoAnimNoStop());
        }

    }

    void SetSpriteAnimation(int index)
    {
        int colIndex = index % colCount;
        int rowIndex = index / colCount;

        // V is measured from the top because UV space starts at the bottom. With a 4 by 4 grid,
        // index 5 gives column 1 and row 1, so the offset is (0.25, 0.5).
        Vector2 offset = new Vector2((colIndex + colNumber) * sizeX, 1 - sizeY - (rowIndex + rowNumber) * sizeY);

        renderer.material.SetTextureOffset("_MainTex", offset);

    }
}
