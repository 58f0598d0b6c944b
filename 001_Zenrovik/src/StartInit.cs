/*
 * Starts the UI stack. Awake requires a GlobalWindowManager in the scene, starts the binding
 * service, registers the view locator, keeps the object across scene loads and initializes
 * UIManager and ReceiveMessage. Start then sizes the window, creates the MAIN container, waits one
 * frame, and shows the UILogin prefab until its transition ends.
 */
using System.Collections;
using UnityEngine;
using Loxodon.Framework.Views;
using Loxodon.Framework.Localizations;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;
using Loxodon.Framework.Binding;
using System.Collections.Generic;
using System.Globalization;

public class StartInit : MonoBehaviour
{
    private ApplicationContext context;
    void Awake()
    {
        if (GameObject.FindObjectOfType<GlobalWindowManager>() == null)
            throw new NotFoundException(string.Format("Not found the {0}.", "GlobalWindowManager"));

        this.context = Context.GetApplicationContext();

        IServiceContainer container = context.GetContainer();

        BindingServiceBundle bindingServiceBundle = new BindingServiceBundle(this.context.GetContainer());
        bindingServiceBundle.Start();

        CultureInfo culture = Locale.GetCultureInfo();
        //Register the UIViewLocator
        container.Register<IUIViewLocator>(new DefaultUIViewLocator());

        DontDestroyOnLoad(gameObject);
        Singleton<UIManager>.Instance.Init();

        Singleton<ReceiveMessage>.Instance.Initialize();
    }

    IEnumerator Start()
    {
        Screen.SetResolution(1244, 700, false);
        var winContainer = WindowContainer.Create("MAIN");

        yield return null;

        // The locator registered in Awake is used here; Unity runs Awake before Start.
        var window = this.context.GetService<IUIViewLocator>().LoadWindow<UILogin>(winContainer, "Prefabs/UI/UILogin");
        window.Create();
        var transition = window.Show(false)
                .OnStateChanged((window1, state1) =>
                {
                });
        yield return transition.WaitForDone();
    }
}
