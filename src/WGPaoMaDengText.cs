/*
 * Scrolls a message inside a mask when the text is longer than the mask, and repeats the scroll in
 * a loop. AddMessage measures the text and sets the scroll distance and duration. Update waits
 * StartTime seconds, slides the text at Speed, holds it for ResetTime seconds and then snaps it
 * back to the saved origin. Messages that fit inside the mask never move.
 */
using UnityEngine;
using UnityEngine.UI;
public class WGPaoMaDengText : MonoBehaviour {
    public enum Direction {
        Vertical,
        Horizontal
    }
    [SerializeField]
    Text pmdText;

    [SerializeField]
    Image mask;


    public Direction direction = Direction.Horizontal;
    public bool isRunDown = false;
    Vector3 origin = Vector3.zero;
    float StartTime = 2f;

    public float Speed = 100.0f;
    float ResetTime = 2f;


    bool isRun = false;
    float runtime = 0;
    float distance = 0;
    float duration = 0;

    void Awake() {
        if (pmdText == null) pmdText = this.GetComponent<Text>();
        // The starting position is captured only once, here; every reset and OnDisable return the
        // text to it.
        origin = pmdText.rectTransform.localPosition;

    }


    public async void AddMessage(string msg) {
        pmdText.text = msg;
        pmdText.rectTransform.localPosition = origin;
        isRun = false;
        runtime = 0;
        distance = 0;
        duration = 0;
        distance = direction == Direction.Horizontal ? pmdText.preferredWidth : pmdText.preferredHeight;
        float masklenth = direction == Direction.Horizontal ? mask.rectTransform.rect.width : mask.rectTransform.rect.height;
        // Example: text 500 wide in a 300-wide mask scrolls 200 units, so its end stops at the
        // mask edge, which takes 2 s at Speed 100. With isRunDown set, it scrolls the full 500
        // units.
        if (distance > masklenth) {
            if (!isRunDown) {
                distance -= masklenth;
            }
            isRun = true;
            duration = distance / Speed;
        }
    }

    public void Update() {
        if (isRun) {
            runtime += Time.deltaTime;
            // Nothing moves during the first StartTime seconds of each cycle.
            if (runtime < StartTime) return;
            float curtime = runtime - StartTime;
            if (curtime <= duration) {
                switch (direction) {
                    case Direction.Horizontal:
                        // The offset is measured from origin. Horizontal
                        // text moves left and vertical text moves up.
                        pmdText.rectTransform.localPosition = new Vector3(origin.x - curtime * Speed, pmdText.rectTransform.localPosition.y, pmdText.rectTransform.localPosition.z);
                        break;
                    case Direction.Vertical:
                        pmdText.rectTransform.localPosition = new Vector3(pmdText.rectTransform.localPosition.x, origin.y + curtime * Speed, pmdText.rectTransform.localPosition.z);
                        break;
                }
            }
            // After the scroll ends, the text holds its final position for ResetTime seconds, then
            // runtime restarts at zero to begin a new cycle.
            float reset = runtime - StartTime - duration;
            if (reset >= ResetTime) {
                runtime = 0;
                pmdText.rectTransform.localPosition = origin;

            }
        }
    }

    [ContextMenu("Test")]
    void Test() {

    }

    void OnDisable() {
        pmdText.rectTransform.localPosition = origin;
        isRun = false;
        runtime = 0;
        distance = 0;
        duration = 0;
    }

}
