/*
 * Cycles an Image through the sprites in the RPS_Roll resource folder while ready() has been
 * called, then shows one fixed sprite when stopAtRPS picks paper, scissors or rock.
 */
using UnityEngine;
using UnityEngine.UI;

public class RPSCardAnim : MonoBehaviour
{
    /// <summary>
    /// The sprite changes once timerCount exceeds this value, so with 5 it changes every 6th frame.
    /// </summary>
    public int speed = 5;              // 数字が大きいほど遅くなる

    Sprite[] RPSSprites;               // default Card
    int spriteCount;
    int timerCount;
    bool rollFlag;


    // Use this for initialization
    void Start()
    {
        // Frames are used by their index, so stopAtRPS depends on this folder's loaded order and
        // needs at least 5 sprites.
        RPSSprites = Resources.LoadAll<Sprite>("RPS_Roll");
    }

    // Update is called once per frame
    void Update()
    {
        if (rollFlag)
        {
            timerCount++;
            // 指定フレーム時間経過で
            if (timerCount > speed)
            {
                // Sprite画像変更
                GetComponent<Image>().sprite = RPSSprites[spriteCount];
                // Wraps back to zero after the last sprite, so the roll loops forever until
                // stopped.
                spriteCount++;

                // spriteCountを範囲内にReset
                if (spriteCount >= RPSSprites.Length)
                {
                    spriteCount = 0;
                }

                timerCount = 0;
            }
        }
    }

    public void ready()
    {
        rollFlag = true;
    }

    public void stopAtRPS(int RPSType)
    {
        // rotation停止
        rollFlag = false;

        // Values other than 1, 2 or 3 still stop the roll but keep whichever sprite is currently
        // showing.
        if( RPSType == 1 )           // paper
        {    
            GetComponent<Image>().sprite = RPSSprites[2];     
        }
        else if( RPSType == 2 )     // scissors
        {
            GetComponent<Image>().sprite = RPSSprites[4];     
        }
        else if( RPSType == 3 )     // rock
        {
            GetComponent<Image>().sprite = RPSSprites[0];     
        }

    }

}
