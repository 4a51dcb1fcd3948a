using System.CodeDom.Compiler;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using IToken = Antlr4.Runtime.IToken;

/// <summary>
/// This class provides an empty implementation of
/// <see cref="IActionListener"/>, which can be
/// extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("ANTLR", "4.6")]
[System.CLSCompliant(false)]
public class ActionBaseListener : IActionListener
{
    /// <summary>
    /// Enter a parse tree produced by the <c>main</c>
    /// labeled alternative in <see cref="ActionParser.action"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterMain([NotNull] ActionParser.MainContext context)
    {
    }

    /// <summary>
    /// Exit a parse tree produced by the <c>main</c>
    /// labeled alternative in <see cref="ActionParser.action"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitMain([NotNull] ActionParser.MainContext context)
    {
    }

    /// <summary>
    /// Enter a parse tree produced by <see cref="ActionParser.action"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterAction([NotNull] ActionParser.ActionContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="ActionParser.action"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitAction([NotNull] ActionParser.ActionContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see cref="ActionParser.header"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterHeader([NotNull] ActionParser.HeaderContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="ActionParser.header"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitHeader([NotNull] ActionParser.HeaderContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see cref="ActionParser.arguments"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterArguments([NotNull] ActionParser.ArgumentsContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="ActionParser.arguments"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitArguments([NotNull] ActionParser.ArgumentsContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see cref="ActionParser.value"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterValue([NotNull] ActionParser.ValueContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="ActionParser.value"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitValue([NotNull] ActionParser.ValueContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see cref="ActionParser.object"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterObject([NotNull] ActionParser.ObjectContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="ActionParser.object"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitObject([NotNull] ActionParser.ObjectContext context) { }
    /// <summary>
    /// Enter a parse tree produced by <see cref="ActionParser.array"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void EnterArray([NotNull] ActionParser.ArrayContext context) { }
    /// <summary>
    /// Exit a parse tree produced by <see cref="ActionParser.array"/>.
    /// <para>The default implementation does nothing.</para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    public virtual void ExitArray([NotNull] ActionParser.ArrayContext context) { }

    /// <inheritdoc/>
    /// <remarks>The default implementation does nothing.</remarks>
    public virtual void EnterEveryRule([NotNull] Antlr4.Runtime.ParserRuleContext context) { }
    /// <inheritdoc/>
    /// <remarks>The default implementation does nothing.</remarks>
    public virtual void ExitEveryRule([NotNull] Antlr4.Runtime.ParserRuleContext context) { }
    /// <inheritdoc/>
    /// <remarks>The default implementation does nothing.</remarks>
    public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
    /// <inheritdoc/>
    /// <remarks>The default implementation does nothing.</remarks>
    public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
