using UnityEngine;

public class GuiRatioFixer : MonoBehaviour {
    /// <summary>
    /// The native ratio
    /// If the current ratio is not equal to the native ratio
    /// the x local scale is changed.
    /// </summary>
    [SerializeField]
    public float m_NativeRatio = 4.0f / 3.0f;
    void Start()
    {
        // The x scale shrinks on screens wider than 4:3 to keep the native proportions. Example:
        // at 16:9 the x scale is multiplied by (4/3)/(16/9) = 0.75.
        float ratio = Screen.width / (float)Screen.height;

        Vector3 scale = transform.localScale;

        scale.x *= m_NativeRatio / ratio;

        transform.localScale = scale;
    }
}
