/*
 * Parses the command line, builds a linear or matrix barcode object (or its WinForms control in
 * window mode), sets its properties by name from text, then writes the symbol to OUTFILE or shows
 * it in a docked form. Any failure while setting properties or drawing is printed to standard
 * error and ends with exit code 1. Bad usage ends with exit code 2.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FenriFen.Barcode.Control;

/// <summary>
/// Draws one symbol: linear|matrix TYPE DATA OUTFILE [Property=Value ...], or shows it in a window
/// with "window" first (then OUTFILE is left out).
/// </summary>
internal static class Program
{
    private static int Main(string[] args)
    {
        bool window = args.Length > 0 && args[0] == "window";
        int first = window ? 1 : 0;
        // Index of the first Property=Value argument: window mode takes three positional arguments
        // (kind, TYPE, DATA) and file mode four (plus OUTFILE). For example, "window linear
        // CODE128 abc" gives first 1 and settings 4.
        int settings = first + (window ? 3 : 4);
        // && binds tighter than ||, and the length test runs first, so args[first] is only read
        // when it exists.
        if (args.Length < settings || args[first] != "linear" && args[first] != "matrix")
        {
            Console.Error.WriteLine("usage: [window] linear|matrix TYPE DATA " + (window ? "" : "OUTFILE ") + "[Property=Value ...]");
            return 2;
        }
        bool linear = args[first] == "linear";
        object barcode = window ? (object)(linear ? (Control)new LinearWinForm() : new MatrixWinForm())
            : linear ? (object)new Linear() : new Matrix();
        try
        {
            set(barcode, "BarcodeType", args[first + 1]);
            set(barcode, "Valid_Data", args[first + 2]);
            for (int i = settings; i < args.Length; i++)
            {
                // Only the first '=' splits, so a value may itself contain '='. An argument
                // without '=' makes Substring throw, and the catch below reports that with exit
                // code 1.
                int equals = args[i].IndexOf('=');
                set(barcode, args[i].Substring(0, equals), args[i].Substring(equals + 1));
            }
            if (window)
            {
                Control control = (Control)barcode;
                control.Dock = DockStyle.Fill;
                Form form = new Form { Text = args[first + 1], Width = 500, Height = 300 };
                form.Controls.Add(control);
                // Blocks until the form is closed.
                Application.Run(form);
            }
            else if (linear)
            {
                ((Linear)barcode).drawToFile(args[first + 3]);
            }
            else
            {
                ((Matrix)barcode).drawToFile(args[first + 3]);
            }
            return 0;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
    }

    /// <summary>Sets a public property from text through its type's TypeConverter.</summary>
    private static void set(object target, string name, string value)
    {
        // The property is looked up by its exact name on the object's public properties.
        PropertyDescriptor property = TypeDescriptor.GetProperties(target)[name];
        if (property == null)
        {
            throw new ArgumentException("No property " + name);
        }
        // The invariant culture means numbers are parsed with '.' as the decimal sign whatever the
        // machine's culture; a failed conversion throws into Main's catch.
        property.SetValue(target, property.Converter.ConvertFromInvariantString(value));
    }
}
