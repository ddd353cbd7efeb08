/*
 * Spins a card object around a pivot point while rolling, either steadily about one axis in RPS
 * mode or by switching among four axes at timed intervals in dice mode. ready() starts the roll
 * with a random switch period, roll() speeds it up and shortens the period, and stopPosition ends
 * the roll by snapping to a fixed rotation for the chosen face. Rotation speed is in degrees per
 * second through Time.deltaTime, while the axis-switch timer counts frames.
 */
using UnityEngine;

/// <summary>
/// CARD ROLLING CLASS
/// </summary>

public class SpinObject : MonoBehaviour
{
    /// <summary>
    /// When true, the roll spins only about Vector3.left and the period and axis switching are
    /// ignored.
    /// </summary>
    public bool RPSRollFlag;            // 異常に早くなるので、代わりました。

    /// <summary>
    /// Selects the current axis, 0 to 3, cycled as up, right, down, left.
    /// </summary>
    int rollDirCount;
    int timerCount; 
    /// <summary>
    /// Degrees per second passed to RotateAround, so 300 is almost one full turn each second.
    /// </summary>
    const float NORMAL_SPEED = 300.0f;
    const float FAST_SPEED = 1000.0f;       // スポットライト状態で、速度を高める

    bool rollFlag;
    float speed = NORMAL_SPEED;
    /// <summary>
    /// Seconds between axis switches, counted as 60 frames each; 1.0 means a switch every 60
    /// frames.
    /// </summary>
    float period = 1.0f;
    /// <summary>
    /// RotateAround moves the object around this point, so the default of the object's own position
    /// makes it spin in place.
    /// </summary>
    Vector3 objectPos = new Vector3(0.0f, 0.0f, 0.0f);              // card coordinator



    void Start()
    {
        speed = NORMAL_SPEED;

        // 中心座標 必要
        objectPos = transform.position;

        // 回転時間
        // Random.Range with int arguments excludes the maximum, so Start picks a period of 1 to 4.
        period = Random.Range(1, 5);
    }

    void Update()
    {
        // paper, star..回転
        if (rollFlag)
        {
            // Runs in both modes, but only dice mode reads or resets it.
            timerCount++;

            // じゃんけん状態で、積極的に回転
            if (RPSRollFlag)
            {
                // For example, at 60 frames per second each frame turns 300 × 1/60 = 5 degrees.
                transform.RotateAround(objectPos, Vector3.left, speed * Time.deltaTime);
            }

            // サイコロカードの場合、一定間隔で回転
            else
            {
                // With period 2 the axis changes after 121 frames, since the check is strictly
                // greater than 120.
                if (timerCount > 60.0f * period)
                {
                    // Wraps 3 back to 0, so the four axes repeat in order.
                    rollDirCount++;
                    if (rollDirCount > 3)
                        rollDirCount = 0;
                    timerCount = 0;
                }

                if (rollDirCount == 0)
                {
                    transform.RotateAround(objectPos, Vector3.up, speed * Time.deltaTime);
                }
                else if (rollDirCount == 1)
                {
                    transform.RotateAround(objectPos, Vector3.right, speed * Time.deltaTime);
                }
                else if (rollDirCount == 2)
                {
                    transform.RotateAround(objectPos, Vector3.down, speed * Time.deltaTime);
                }
                else if (rollDirCount == 3)
                {
                    transform.RotateAround(objectPos, Vector3.left, speed * Time.deltaTime);
                }
            }
        }
    }

    // タッチしたら、回転開始
    public void ready()
    {
        // Random.Range(1, 10000) gives 1 to 9999, so the result is 1 to 4; for example 7 gives 7 %
        // 4 + 1 = 4.
        period = Random.Range(1, 10000) % 4 + 1;
        speed = NORMAL_SPEED;
        rollFlag = true;
    }

    // 回転中心 変更
    public void setNewPosition(Vector3 newPos)
    {
        // Changes only the pivot; the current rotation and rolling state stay as they are.
        objectPos = newPos;
    }

    // スポットライト状態で速度変更
    public void roll()
    {
        // 0.3 makes the axis change after 18 frames (> 18.0), far more often than the 60 to 240
        // frames set by ready().
        period = 0.3f;              // 激しく回転させる
        speed = FAST_SPEED;
    }

    // 回転停止
    public void stopPosition(int diceType, int stopPosNumber)
    {
        // rotation停止
        rollFlag = false;

        // Only dice types 3, 6 and 12 have stop poses, and an unmatched type or face number just
        // stops the roll where it is.
        if (diceType == 3)
        {
            if (stopPosNumber == 1)
            {
                transform.rotation = Quaternion.Euler(180.0f, 0f, 180.0f);
            }
            else if (stopPosNumber == 2)
            {
                transform.rotation = Quaternion.Euler(60.0f, 0f, 180.0f);
            }
            else if (stopPosNumber == 3)
            {
                transform.rotation = Quaternion.Euler(300.0f, 0f, 180.0f);
            }
        }
        else if (diceType == 6)
        {
            if (stopPosNumber == 1)
            {
                transform.rotation = Quaternion.Euler(180.0f, 0f, 180.0f);
            }
            else if (stopPosNumber == 2)
            {
                transform.rotation = Quaternion.Euler(180.0f, 90.0f, 180.0f);
            }
            else if (stopPosNumber == 3)
            {
                transform.rotation = Quaternion.Euler(180.0f, 180.0f, 180.0f);
            }
            else if (stopPosNumber == 4)
            {
                transform.rotation = Quaternion.Euler(180.0f, 270.0f, 180.0f);
            }
            else if (stopPosNumber == 5)
            {
                transform.rotation = Quaternion.Euler(180.0f, 270.0f, 90.0f);
            }
            else if (stopPosNumber == 6)
            {
                transform.rotation = Quaternion.Euler(180.0f, 90.0f, 90.0f);
            }
        }
        else if (diceType == 12)
        {
            if (stopPosNumber == 1)
            {
                // Quaternion.Euler accepts angles outside 0 to 360, so values like -1101 are the
                // same as their equivalent within one turn.
                transform.rotation = Quaternion.Euler(-120.0f, 3.5f, -4.0f);
            }
            else if (stopPosNumber == 2)
            {
                transform.rotation = Quaternion.Euler(-163.0f, -480.0f, -78.0f);
            }
            else if (stopPosNumber == 3)
            {
                transform.rotation = Quaternion.Euler(-211.0f, -1101.0f, -312.0f);
            }
            else if (stopPosNumber == 4)
            {
                transform.rotation = Quaternion.Euler(-180.0f, -1170.0f, -394.0f);
            }
            else if (stopPosNumber == 5)
            {
                transform.rotation = Quaternion.Euler(-129.0f, -1080.0f, -540.4f);
            }
            else if (stopPosNumber == 6)
            {
                transform.rotation = Quaternion.Euler(-236.0f, -898.0f, -718.0f);
            }
            else if (stopPosNumber == 7)
            {
                transform.rotation = Quaternion.Euler(-207.7f, -898.0f, -630.0f);
            }
            else if (stopPosNumber == 8)
            {
                transform.rotation = Quaternion.Euler(-179.0f, -448.0f, -331.0f);
            }
            else if (stopPosNumber == 9)
            {
                transform.rotation = Quaternion.Euler(-147.0f, -538.6f, -270.0f);
            }
            else if (stopPosNumber == 10)
            {
                transform.rotation = Quaternion.Euler(-219.0f, 0.0f, -92.0f);
            }
            else if (stopPosNumber == 11)
            {
                transform.rotation = Quaternion.Euler(-180.0f, 91.0f, -27.0f);
            }
            else if (stopPosNumber == 12)
            {
                transform.rotation = Quaternion.Euler(-180.0f, 91.0f, 42.0f);
            }
        }
    }
}
