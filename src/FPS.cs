/*
 * Counts rendered frames over real-time windows of at least f_UpdateInterval seconds and shows the
 * average rate in a UI Text. The clock ignores timeScale. LateUpdate rewrites the text every
 * frame, but the value changes only when a window closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// FPS计算
/// </summary>
public class FPS : MonoBehaviour
{
    // 实现效果真上述一样，只不过把这个脚本搬到任意组件上，可以快速调取更新显示
    public Text text;

    public float f_UpdateInterval = 0.5F;

    // 上一段的时间
    private float f_LastInterval;
    // 计数
    private int i_Frames = 0;
    // 帧数
    private float f_Fps;

    /// <summary>
    /// void start () 方法在脚本的实例被启用的时候执行，在整个周期中只执行一次。(翻译：游戏初始的时候执行。)
    /// </summary>
    void Start()
    {
        f_LastInterval = Time.realtimeSinceStartup;
        i_Frames = 0;
    }

    /// <summary>
    /// void Update () 方法在每一帧执行一次。(翻译：当前的fps计算显示逻辑在 Update 方法，确实是每一帧执行一次。)
    /// </summary>
    void Update()
    {
        ++i_Frames;
        if (Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval)
        {
            // For example, 30 frames over 0.52 seconds gives about 57.7.
            f_Fps = (float)i_Frames / (Time.realtimeSinceStartup - f_LastInterval);
            i_Frames = 0;
            f_LastInterval = Time.realtimeSinceStartup;
        }
    }

	private void LateUpdate()
	{
		text.text = f_Fps.ToString();
	}

}
