/*
 * Renders one stat row from a DetailInfoBaseParamElementModel: the label and value texts in the
 * model's colour, and the background only when Odd is set. The model is read only when Init runs,
 * so later changes to it appear only after another Init.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DetailInfoBaseParamElementView : MonoBehaviour
{

    [SerializeField]
    private Image backgroundImage;
    [SerializeField]
    private TextMeshProUGUI leftText;
    [SerializeField]
    private TextMeshProUGUI rightText;

    private DetailInfoBaseParamElementModel detailInfoBaseParamElementModel;

    public void Init(DetailInfoBaseParamElementModel _detailInfoBaseParamElementModel)
    {
        detailInfoBaseParamElementModel = _detailInfoBaseParamElementModel;
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (detailInfoBaseParamElementModel.Active)
        {
            backgroundImage.enabled = detailInfoBaseParamElementModel.Odd;
            leftText.text = detailInfoBaseParamElementModel.LeftText;
            rightText.text = detailInfoBaseParamElementModel.RightText;
            leftText.color = detailInfoBaseParamElementModel.textColor;
            rightText.color = detailInfoBaseParamElementModel.textColor;
        }
        else
        {
            // Inactive rows clear both texts and hide the background but leave the text colours as
            // they were.
            backgroundImage.enabled = false;
            leftText.text = string.Empty;
            rightText.text = string.Empty;
        }
    }
}
