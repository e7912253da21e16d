/*
 * Declares the Office ribbon COM interfaces under their registered GUIDs. Office calls GetCustomUI
 * with a ribbon ID and expects the ribbon XML back as a BSTR.
 */
namespace Microsoft.Office.Core
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("000C0396-0000-0000-C000-000000000046")]
    public interface IRibbonExtensibility
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCustomUI([In, MarshalAs(UnmanagedType.BStr)] string RibbonID);
    }

    [ComImport, Guid("000C03A7-0000-0000-C000-000000000046")]
    public interface IRibbonUI
    {
    }

    [ComImport, Guid("000C0395-0000-0000-C000-000000000046")]
    public interface IRibbonControl
    {
    }
}
