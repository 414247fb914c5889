using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ジッパーギミック：ジッパーで開ける
/// </summary>
public class OpenZipperCell : MonoBehaviour {
    /// <summary>
    /// どちらの方向のジッパーセルか
    /// </summary>
    public enum OpenDir
    {
        left,
        right
    }
    /// <summary>
    /// どちらの方向のジッパーセルか
    /// </summary>
    [SerializeField] private OpenDir openDir;

    /// <summary>
    /// 自身のImage
    /// </summary>
    [SerializeField] private Image img;


    /// <summary>
    /// いずれかのジッパーセルを開けた時に呼ばれる、ジッパーセルの開閉処理
    /// </summary>
    /// <param name="dir">開けた方向</param>
    /// <returns>自身を開けたかどうか</returns>
    public bool OpenOperation(OpenDir dir) {
        // 開けた方向が自身と一致した場合
        if (dir == openDir) {
            // 左/右にスライドしながら消滅する
            transform.DOLocalMoveX(-100 * transform.localScale.x, 0.5f).OnComplete(() => {
                // Runs after the 0.5 s slide. The target X is -100 times localScale.x, so a scale
                // of -1 ends at +100.
                Destroy(gameObject);
            });

            // 開けたのでtrue
            return true;
        }

        // 開けていないのでfalse
        return false;
    }

    private void OnDestroy() {
        // Stops any slide still running if the cell is destroyed another way, so the tween stops
        // updating this transform.
        transform.DOKill();
    }
}
