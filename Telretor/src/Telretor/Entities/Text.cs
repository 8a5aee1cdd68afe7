namespace Telretor.Entities
{
    /// <summary>
    /// A node that shows a UnityEngine.UI.Text on the same object.
    /// </summary>
    public class Text : Node
    {
        public void SetData(int value)
        {
            this.SetText(value.ToString());
        }

        public void SetData(string value)
        {
            this.SetText(value);
        }

        public void SetText(string text)
        {
            this.GetComponent<UnityEngine.UI.Text>().text = text;
        }
    }
}
