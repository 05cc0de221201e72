/*
 * Runs a floating text popup as a coroutine. It spawns the prefab under the canvas and sets its
 * text and colour. Then, each frame, it moves the text by moveDirection per second and counts
 * duration down, destroying the text when the time runs out.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

public class TextPopup : MonoBehaviour
{
    [SerializeField] Canvas canvas;

    public IEnumerator Popup(GameObject textPrefab, Vector2 position, string text, float duration, Color color, Vector2 moveDirection, bool fadeOut)
    {
        GameObject tmpObject = Instantiate(textPrefab ,position, Quaternion.identity, canvas.transform);
        TMP_Text tmpText = tmpObject.GetComponent<TMP_Text>();
        tmpText.text = text;
        tmpText.color = color;

        float maxDuration = duration;

        while(duration > 0)
        {
            tmpObject.transform.position += new Vector3(moveDirection.x, moveDirection.y, 0) * Time.deltaTime;
            if (fadeOut)
                tmpText.alpha = duration / maxDuration;
            duration -= Time.deltaTime;
            yield return new WaitForNextFrameUnit();
        }

        Destroy(tmpObject);
    }
}
