/*
 * Keeps the first MonoBehaviour of type T as a static Instance that survives scene loads. Later
 * objects destroy their GameObject in Awake, and only the kept one runs _Awake.
 */
using UnityEngine;

public class InstanceMonoBase<T> : MonoBehaviour
    where T : MonoBehaviour
{
    public static T Instance;
    protected void Awake()
    {
        if (Instance != null)
        {
            //只能有一个脚本实例 ,所以销毁当前新建的对象
            Destroy(this.gameObject);
            return;
        }
        Instance = this.GetComponent<T>();
        DontDestroyOnLoad(this.gameObject);
        _Awake();
    }

    protected virtual void _Awake() { }
}

public class ImageSpiner:MonoBehaviour {
    public float speed = -200f;
    RectTransform rtf;
    private void Start()
    {
        rtf = transform.GetComponent<RectTransform>();
    }

    private void Update()
    {
        // Rotates the z angle by speed degrees per second, scaled by frame time.
        transform.eulerAngles += new Vector3(0, 0, speed * Time.deltaTime);
    }
}
