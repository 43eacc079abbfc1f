/*
 * Empty subclasses; each behaves exactly as its Web Forms base control.
 */
using System.Web.UI.WebControls;

namespace FTWebControl
{
    public class FTWebLiteral : Literal
    {
    }

    public class FTWebButton : Button
    {
    }

    public class FTWebRequiredFieldValidator : RequiredFieldValidator
    {
    }
}
