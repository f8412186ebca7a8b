/*
 * Checks ErrorContext: reports are kept as items, counted by type, raised as events and cleared. A
 * report with an exception adds one extra item per exception in its chain, so four calls raise six
 * events.
 */
using System;
using QuataTro.Automation;
using QuataTro.Util;
using Xunit;

public class ErrorContextTests
{
	[Fact]
	public void ReportsAreKeptCountedAndRaised()
	{
		var context = new ErrorContext();
		int raised = 0;
		context.ErrorEvent += (sender, e) => { raised++; Assert.Same(context, e.Context); };
		var where = new TextLocator("a.tre", 3);
		context.ReportError(where, ErrorType.Error, "bad");
		context.ReportError(null, ErrorType.Warning, "odd");
		context.ReportError(null, ErrorType.Info, "note");
		context.ReportError(where, ErrorType.Error, new Exception("outer", new InvalidOperationException("inner")), "while saving");

		Assert.Equal(6, raised);
		// The added lines count as errors: bad, while saving, outer and inner make 4, and the Info
		// report is counted in neither total.
		Assert.Equal(4, context.Errors);
		Assert.Equal(1, context.Warnings);
		Assert.True(context.HasError && context.HasWarning);
		IErrorContextItem[] items = context.Items;
		Assert.Equal("a.tre(3)", items[0].Location.ToString());
		Assert.Equal(new[] { "bad", "odd", "note", "while saving", "Additional information (1): outer", "Additional information (2): inner" },
			Array.ConvertAll(items, i => i.Message));

		context.Clear();
		// Clear empties the items and resets the error state.
		Assert.Empty(context.Items);
		Assert.False(context.HasError);
	}

	[Fact]
	public void ReportRules()
	{
		var context = new ErrorContext { AvoidLocatorReferences = true };
		// An error report with a null exception throws GEFatalException.
		Assert.Throws<GEFatalException>(() => context.ReportError(null, ErrorType.Error, (Exception)null, ""));
		// A preface equal to the exception's message is said once; a GEException may hide its inner exceptions.
		var hidden = new GEException("outer", new Exception("inner")) { ShowNestedExceptionsInGui = false };
		// With AvoidLocatorReferences the location is dropped. The preface matches the message and
		// is said once, and the hidden inner exception adds no item, which leaves a single item.
		context.ReportError(new TextLocator("a.tre", 3), ErrorType.Warning, hidden, "outer");
		IErrorContextItem item = Assert.Single(context.Items);
		Assert.Equal("outer", item.Message);
		Assert.Null(item.Location);
		Assert.Equal(1, context.Warnings);
	}
}
