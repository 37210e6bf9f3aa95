/*
 * Wraps a form row made of a Title text, an InputField and a Notice text. The constructor finds
 * these under the given transform, and each Check method tests the current text with a regex or
 * rule. When asked, it shows "Invalid <title>" under the field or hides the notice. Typing clears
 * the notice while InputClearNotice is set, and NoticePanel shows or hides the notice object
 * together with its text.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

// 带提示的输入框: 标题 Title(Text), 输入框 InputField, 提示 Notice(Text)
public class NoticeInputField
{
    public RectTransform rectTransform;
    public Transform transform;
    public NoticePanel noticePanel;
    InputField inputField;
    string title;

    // 输入时清除提示
    public bool InputClearNotice = true;

    /// <summary>
    /// The transform needs an InputField among its children plus children named Title and Notice;
    /// if one is missing, this throws a NullReferenceException.
    /// </summary>
    public NoticeInputField(Transform t, string _title, NIFType _type)
    {
        transform = t;
        rectTransform = t as RectTransform;
        title = _title;
        inputField = t.GetComponentInChildren<InputField>();
        t.Find("Title").GetComponent<Text>().text = title;
        noticePanel = new NoticePanel(t.Find("Notice"));
        inputField.onValueChanged.AddListener((s) => { if (InputClearNotice) noticePanel.Clear(); });
    }

    public string Value { get { return inputField.text; } }

    // 设置文本, 不触发 onValueChanged
    public string ValueNoNotify { set { inputField.SetTextWithoutNotify(value); } }

    // 只保留数字, "4111 1111-1111 1111" => "4111111111111111"
    public string ToCardNumber { get { return new string(Value.Where(c => c >= '0' && c <= '9').ToArray()); } }

    // 卡号: 只含数字/空格/横线, 13~19位, 通过Luhn校验
    public bool CheckCardNumber(bool showNotice)
    {
        var number = ToCardNumber;
        // The raw text is checked for allowed characters, and its digits for length and Luhn; e.g.
        // "4111 1111-1111 1111" passes with 16 digits, while empty text fails the regex.
        return Check(Regex.IsMatch(Value, @"^[0-9 -]+$") && number.Length >= 13 && number.Length <= 19 && CreditCard.IsLuhnValid(number), showNotice);
    }

    // 有效期: MM/YY 或 MM/YYYY (最长7位), 月份 01~12
    public bool CheckDateLen7(bool showNotice)
    {
        // "01/25" and "12/2025" pass; "1/25", "13/25" and "01/025" fail.
        return Check(Regex.IsMatch(Value, @"^(0[1-9]|1[0-2])/([0-9]{2}|[0-9]{4})$"), showNotice);
    }

    // 3或4位数字
    public bool CheckCVC(bool showNotice)
    {
        return Check(Regex.IsMatch(Value, @"^[0-9]{3,4}$"), showNotice);
    }

    public bool CheckFirstName(bool showNotice)
    {
        return CheckEnName(showNotice);
    }

    public bool CheckLastName(bool showNotice)
    {
        return CheckEnName(showNotice);
    }

    // 英文名: 字母开头, 可含空格 . ' -
    bool CheckEnName(bool showNotice)
    {
        // "O'Neil" and "Ann-Marie" pass; a leading space or a non-ASCII letter fails.
        return Check(Regex.IsMatch(Value, @"^[A-Za-z][A-Za-z .'-]*$"), showNotice);
    }

    public bool CheckEmail(bool showNotice)
    {
        return Check(Regex.IsMatch(Value, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"), showNotice);
    }

    // 不通过时显示提示, 通过时清除提示
    bool Check(bool ok, bool showNotice)
    {
        // With showNotice false the notice is left as it is, so a silent check does not change the
        // form.
        if (showNotice)
        {
            if (ok) noticePanel.Clear();
            else noticePanel.Show("Invalid " + title);
        }
        return ok;
    }
}

// 输入框下方的提示
public class NoticePanel
{
    GameObject gameObject;
    Text text;

    public NoticePanel(Transform t)
    {
        gameObject = t.gameObject;
        text = t.GetComponent<Text>();
        // Starts hidden with empty text.
        Clear();
    }

    public void Show(string msg)
    {
        text.text = msg;
        gameObject.SetActive(true);
    }

    public void Clear()
    {
        text.text = string.Empty;
        gameObject.SetActive(false);
    }
}
