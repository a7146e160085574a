/*
 * A spinning target that steps Red, Yellow, Green, Blue and back to Red on each bullet hit. Each
 * step repaints its top and bottom parts, plays the new color's sound and then tells its room
 * OnPuzzleChange. The static RandomMode helpers pick a random color, rerolling until it differs
 * from one or two excluded colors.
 */
using UnityEngine;

public class ColorPuzzle : MonoBehaviour
{
    public static Mode RandomMode()
    {
        System.Array values = System.Enum.GetValues(typeof(ColorPuzzle.Mode));
        // GetValues orders the members by value, so index 0 to 3 maps Red to Blue, and the int
        // Range excludes 4. A new enum member needs this bound raised.
        return (ColorPuzzle.Mode)values.GetValue(Random.Range(0, 4));
    }

    public static Mode RandomMode(Mode notMode)
    {
        Mode mode = RandomMode();

        // Each draw repeats notMode with a 1 in 4 chance, so this takes about 4/3 draws on
        // average.
        while (mode == notMode)
        {
            mode = RandomMode();
        }

        return mode;
    }

    public static Mode RandomMode(Mode notMode1, Mode notMode2)
    {
        Mode mode = RandomMode();

        // Two different excluded colors leave half the draws valid, about two draws on average;
        // two equal ones act like a single exclusion.
        while (mode == notMode1 || mode == notMode2)
        {
            mode = RandomMode();
        }

        return mode;
    }

    public Material redColor;
    public Material redLightColor;
    public Material redDarkColor;
    public AudioClip redSound;

    public Material yellowColor;
    public Material yellowLightColor;
    public Material yellowDarkColor;
    public AudioClip yellowSound;

    public Material greenColor;
    public Material greenLightColor;
    public Material greenDarkColor;
    public AudioClip greenSound;

    public Material blueColor;
    public Material blueLightColor;
    public Material blueDarkColor;
    public AudioClip blueSound;

    public float rotateSpeed = 10;

    public Mode mode;

    /// <summary>
    /// Child 0 and child 1; each must have at least four children for SetMode.
    /// </summary>
    private Transform top;
    private Transform bottom;

    void Awake()
    {
        top = transform.GetChild(0);
        bottom = transform.GetChild(1);
    }

    void SetMode(Mode mode)
    {
        this.mode = mode;

        // Red is the default, so Mode.Red needs no case in the switch.
        Material dark = redDarkColor;
        Material normal = redColor;
        Material light = redLightColor;

        switch (mode)
        {
            case Mode.Blue:
                dark = blueDarkColor;
                normal = blueColor;
                light = blueLightColor;
                break;

            case Mode.Green:
                dark = greenDarkColor;
                normal = greenColor;
                light = greenLightColor;
                break;

            case Mode.Yellow:
                dark = yellowDarkColor;
                normal = yellowColor;
                light = yellowLightColor;
                break;
        }

        // Top and bottom swap light and normal on their first two children, while children 2 and 3
        // are dark on both.
        top.GetChild(0).GetComponent<MeshRenderer>().material = light;
        top.GetChild(1).GetComponent<MeshRenderer>().material = normal;
        top.GetChild(2).GetComponent<MeshRenderer>().material = dark;
        top.GetChild(3).GetComponent<MeshRenderer>().material = dark;

        bottom.GetChild(0).GetComponent<MeshRenderer>().material = normal;
        bottom.GetChild(1).GetComponent<MeshRenderer>().material = light;
        bottom.GetChild(2).GetComponent<MeshRenderer>().material = dark;
        bottom.GetChild(3).GetComponent<MeshRenderer>().material = dark;
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.layer != LayerMask.NameToLayer("Bullets"))
            return;

        switch (mode)
        {
            case Mode.Red:
                SetMode(Mode.Yellow);
                GetComponent<AudioSource>().PlayOneShot(yellowSound);
                break;

            case Mode.Yellow:
                SetMode(Mode.Green);
                GetComponent<AudioSource>().PlayOneShot(greenSound);
                break;

            case Mode.Green:
                SetMode(Mode.Blue);
                GetComponent<AudioSource>().PlayOneShot(blueSound);
                break;

            case Mode.Blue:
                SetMode(Mode.Red);
                GetComponent<AudioSource>().PlayOneShot(redSound);
                break;
        }

        // Sent after SetMode has stored the new mode, so a receiver reading mode sees the new
        // color; no receiver is required.
        GetComponent<RoomEntity>().room.SendMessage("OnPuzzleChange", SendMessageOptions.DontRequireReceiver);
    }

    void Update()
    {
        // rotateSpeed is in degrees per second about the y axis; at 10, a full turn takes 36
        // seconds.
        transform.Rotate(0, rotateSpeed * Time.deltaTime, 0);
    }

    public enum Mode
    {
        Red = 0,
        Yellow = 1,
        Green = 2,
        Blue = 3,
    }
}
