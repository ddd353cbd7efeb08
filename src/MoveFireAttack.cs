using UnityEngine;

/// <summary>
/// 火炮位置移动解决方案
/// </summary>
public class MoveFireAttack : MonoBehaviour {

    public Vector3 startPos; //开始位置
    public  Vector3 endPos; //结束位置
    
    public float speed = 100;//移动速度
    void Start () {
        //初始位置
        this.transform.position = startPos;
        //设置移动速度
        float dis = Vector3.Distance(startPos, endPos);
        // Speed equals the distance, so the trip takes about one second: 50 units apart moves at
        // 50 units per second.
        speed = dis;
    }
	
    void Update () {
        //进行移动
        moveTowardsTarget();
    }
    void moveTowardsTarget(){
        Vector3 currentPos = transform.position; //当前位置

        // The last step lands on endPos instead of overshooting it.
        if (Vector3.Distance(currentPos, endPos) <= speed * Time.deltaTime){
            transform.position = endPos;
        } else if (Vector3.Distance(currentPos, endPos) > 0.1f){
            Vector3 dir = endPos - currentPos;
            dir.Normalize();
            transform.Translate(dir.x * speed * Time.deltaTime, dir.y * speed * Time.deltaTime, dir.z * speed * Time.deltaTime, Space.World);
        }
	}
}
