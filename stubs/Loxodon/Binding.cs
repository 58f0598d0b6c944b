// Stands in for Loxodon Framework (Loxodon.Framework.Binding): plain stand-in, see README.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Loxodon.Framework.Services;
using UnityEngine;

namespace Loxodon.Framework.Binding
{
    /// <summary>
    /// The binding services; Start puts them in the container.
    /// </summary>
    public class BindingServiceBundle
    {
        private readonly IServiceContainer container;

        public BindingServiceBundle(IServiceContainer container)
        {
            this.container = container;
        }

        public void Start()
        {
            container.Register<BindingServiceBundle>(this);
        }
    }

    /// <summary>
    /// What a view is bound to: its data context.
    /// </summary>
    public interface IBindingContext
    {
        object DataContext { get; set; }
    }

    internal sealed class BindingContext : IBindingContext
    {
        public object DataContext { get; set; }
    }

    /// <summary>
    /// One binding as written: target object and member, source path.
    /// </summary>
    public sealed class BindingDescription
    {
        public object Target;
        public string TargetName;
        public string SourcePath;
    }

    /// <summary>
    /// Bindings of a view to its view model, written one by one. They are recorded only:
    /// the program never builds them, so nothing is bound.
    /// </summary>
    public class BindingSet<TBehaviour, TSource> where TBehaviour : Behaviour
    {
        private readonly List<BindingDescription> descriptions = new List<BindingDescription>();

        public BindingBuilder<TTarget, TSource> Bind<TTarget>(TTarget target) where TTarget : class
        {
            BindingDescription d = new BindingDescription { Target = target };
            descriptions.Add(d);
            return new BindingBuilder<TTarget, TSource>(d);
        }
    }

    public class BindingBuilder<TTarget, TSource> where TTarget : class
    {
        private readonly BindingDescription description;

        internal BindingBuilder(BindingDescription description)
        {
            this.description = description;
        }

        /// <summary>The target's member to bind, e.g. v => v.onClick.</summary>
        public BindingBuilder<TTarget, TSource> For<TResult>(Expression<Func<TTarget, TResult>> memberExpression)
        {
            description.TargetName = PathOf(memberExpression.Body);
            return this;
        }

        /// <summary>The view model's member to bind to, e.g. vm => vm.ShowCommand.</summary>
        public BindingBuilder<TTarget, TSource> To<TResult>(Expression<Func<TSource, TResult>> path)
        {
            description.SourcePath = PathOf(path.Body);
            return this;
        }

        private static string PathOf(Expression e)
        {
            if (e is UnaryExpression)
            {
                e = ((UnaryExpression)e).Operand;
            }
            MemberExpression m = e as MemberExpression;
            if (m == null)
            {
                return e.ToString();
            }
            string parent = m.Expression is MemberExpression ? PathOf(m.Expression) + "." : "";
            return parent + m.Member.Name;
        }
    }

    /// <summary>
    /// Binding helpers on views.
    /// </summary>
    public static class BehaviourBindingExtension
    {
        private static readonly ConditionalWeakTable<Behaviour, IBindingContext> contexts = new ConditionalWeakTable<Behaviour, IBindingContext>();

        /// <summary>The view's binding context, made on first use.</summary>
        public static IBindingContext BindingContext(this Behaviour behaviour)
        {
            return contexts.GetValue(behaviour, b => new BindingContext());
        }

        public static BindingSet<TBehaviour, TSource> CreateBindingSet<TBehaviour, TSource>(this TBehaviour behaviour) where TBehaviour : Behaviour
        {
            return new BindingSet<TBehaviour, TSource>();
        }
    }
}
