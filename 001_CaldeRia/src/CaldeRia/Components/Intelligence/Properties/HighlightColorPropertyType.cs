/*
 * Highlight colour levels, from None through four Info shades to Warning and Error.
 */
namespace CaldeRia.Components.Intelligence.Properties {
	public enum HighlightColorPropertyType {
        None,
        Info, 
        Info2, 
        Info3, 
        Info4, 
        Warning, 
        Error,
    };

}
