using UnityEngine;

/// <summary>
/// RandomChildPos 的左右两项所引用的组件类型。
/// </summary>
public class RandomChildPosition : MonoBehaviour
{
}
