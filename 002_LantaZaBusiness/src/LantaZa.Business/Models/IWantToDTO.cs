namespace LantaZa.Business.Models
{
    using LantaZa.Business.AppConstants;

    /// <summary>
    /// Hub entry. Item is the AppEnums.IWantToItem key, Icon is an int code and Text is what is
    /// shown. IsHighlighted reads false when unset.
    /// </summary>
    public class IWantToDTO
    {
        /// <summary>
        /// Gets or sets the Hub Item name.
        /// </summary>
        /// <value> Hub Item name </value>
        public AppEnums.IWantToItem Item { get; set; }

        /// <summary>
        /// Gets or sets the icon for this Hub Item.
        /// </summary>
        /// <value> Hub Item Icon Value </value>
        public int Icon { get; set; }

        /// <summary>
        /// Gets or sets the Hub Item text.
        /// </summary>
        /// <value> Hub Item Text </value>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is highlighted.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is highlighted; otherwise, <c>false</c>.
        /// </value>
        public bool IsHighlighted { get; set; }
    }
}
