/*
 * Handler signature that receives only the index of an image button.
 */
namespace EMR.Winform.Controls
{
    public delegate void MaterialImageButtonDelegate(int index);
}
