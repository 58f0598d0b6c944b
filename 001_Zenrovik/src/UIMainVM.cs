/*
 * Builds a view model whose drawLineCmd, when executed, raises penRequest with a
 * VisibilityNotification set to true; both are private fields.
 */
using Loxodon.Framework.Commands;
using Loxodon.Framework.Views;
using Loxodon.Framework.ViewModels;
using Loxodon.Framework.Interactivity;

public class UIMainVM : ViewModelBase
{
    SimpleCommand drawLineCmd;
    InteractionRequest<VisibilityNotification> penRequest=new InteractionRequest<VisibilityNotification>();
    public UIMainVM()
    {
        drawLineCmd = new SimpleCommand(() => {
            VisibilityNotification notification = new VisibilityNotification(true);
            penRequest.Raise(notification);
        });
    }
}
