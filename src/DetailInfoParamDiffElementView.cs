/*
 * Renders one line of a level's stat differences from a DetailInfoParamDiffElementModel. A locked
 * level greys both the background and the text. An unlocked level gets white text and a background
 * shown only for Odd rows. The model is read once per Init.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DetailInfoParamDiffElementView : MonoBehaviour
{
    [SerializeField]
    private Image backgroundImage;
    [SerializeField]
    private TextMeshProUGUI text;

    private DetailInfoParamDiffElementModel detailInfoBaseParamElementModel;

    public void Init(DetailInfoParamDiffElementModel _detailInfoBaseParamElementModel)
    {
        detailInfoBaseParamElementModel = _detailInfoBaseParamElementModel;
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (detailInfoBaseParamElementModel.Active)
        {
            if (detailInfoBaseParamElementModel.Locked)
            {
                //заблокированный уровень со своими параметровами
                backgroundImage.color = Color.grey;
                text.color = Color.grey;
            }
            else
            {
                //который уже открыт
                backgroundImage.color = Color.white;
                text.color = Color.white;
                backgroundImage.enabled = detailInfoBaseParamElementModel.Odd;
            }
            text.text = detailInfoBaseParamElementModel.Text;
        }
        else
        {
            // Inactive rows hide the background and clear the text, and any colours set by an
            // earlier Init stay as they were.
            backgroundImage.enabled = false;
            text.text = string.Empty;
        }
    }
}
