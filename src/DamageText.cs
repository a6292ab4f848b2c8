using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Pooled damage number: shown at the hit, rises and fades for one second, then goes back to its
/// pool.
/// </summary>
public class DamageText : MonoBehaviour {

	[SerializeField]
	private TextMeshPro text;

	public void Damage(Vector3 position, int amount)
	{
		transform.position = position;
		text.text = amount.ToString();
		Color color = text.color;
		color.a = 1;
		text.color = color;
		transform.DOMoveY(position.y + 1, 1f);
		text.DOFade(0, 1f).OnComplete(() => FastPoolManager.GetPool(Definitions.kDamageTextPoolId, null, false).FastDestroy(gameObject));
	}
}
