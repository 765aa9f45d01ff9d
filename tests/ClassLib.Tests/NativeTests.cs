/*
 * Tests for the classes backed by native code: the SQLite wrapper, the licence number functions
 * and the ImageMask control. The SQLite tests follow the prepare, bind, step, reset and finalize
 * cycle and compare step results with SQLite's result codes. The ImageMask tests build a small
 * picture with an indexed mask in code, then check the element rectangles and bitmaps, hover
 * brightening and pressed drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using ClassLib;
using Xunit;

public class DatabaseSqliteTests
{
    /// <summary>
    /// These are SQLite's result codes: SQLITE_ERROR for a failed statement, SQLITE_ROW when Step
    /// has a row ready, and SQLITE_DONE when the statement has finished.
    /// </summary>
    const int SQLITE_ERROR = 1, SQLITE_ROW = 100, SQLITE_DONE = 101;

    /// <summary>
    /// Creates a fresh database in file and fills item with two rows. The value 5000000000 does not
    /// fit in 32 bits, so only ColumnInt64 can return it. Execute returns 0 on success, and the
    /// array overload returns true.
    /// </summary>
    static DatabaseSqlite Filled(string file)
    {
        DatabaseSqlite db = new DatabaseSqlite();
        Assert.True(db.Create(file));
        Assert.Equal(0, db.Execute("CREATE TABLE item (id INTEGER, big INTEGER, value REAL, name TEXT)"));
        Assert.True(db.Execute(new[]
        {
            "INSERT INTO item VALUES (1, 5000000000, 1.5, 'one')",
            "INSERT INTO item VALUES (2, -7, 2.25, 'two')",
        }));
        return db;
    }

    [Fact]
    public void CreatesQueriesAndCopiesATable()
    {
        string folder = TestEnvironment.NewFolder();
        DatabaseSqlite db = Filled(Path.Combine(folder, "a.db"));
        // The ? is parameter 1 and is bound with BindInt. Columns are read by zero-based index
        // after each Step.
        db.Prepare("SELECT id, big, value, name FROM item WHERE id >= ? ORDER BY id");
        db.BindInt(1, 1);
        Assert.Equal(SQLITE_ROW, db.Step());
        Assert.Equal(1, db.ColumnInt(0));
        Assert.Equal(5000000000L, db.ColumnInt64(1));
        Assert.Equal(1.5, db.ColumnDouble(2));
        Assert.Equal("one", db.ColumnText(3));
        Assert.Equal(SQLITE_ROW, db.Step());
        Assert.Equal("two", db.ColumnText(3));
        Assert.Equal(SQLITE_DONE, db.Step());
        // Reset rewinds the prepared statement so it can be bound and stepped again without
        // preparing the SQL a second time. Finalize then releases it before the copy starts.
        db.Reset();
        db.BindInt(1, 2);
        Assert.Equal(SQLITE_ROW, db.Step());
        Assert.Equal(-7, db.ColumnInt(1));
        db.Finalize();

        DatabaseSqlite copy = new DatabaseSqlite();
        Assert.True(copy.Create(Path.Combine(folder, "b.db")));
        // CopySchema creates item in the other database, and CopyData then copies its rows,
        // including the 64-bit value.
        Assert.True(db.CopySchema(copy, "item"));
        Assert.True(db.CopyData(copy, "item"));
        copy.Prepare("SELECT name, big FROM item ORDER BY id");
        Assert.Equal(SQLITE_ROW, copy.Step());
        Assert.Equal("one", copy.ColumnText(0));
        Assert.Equal(5000000000L, copy.ColumnInt64(1));
        Assert.Equal(SQLITE_ROW, copy.Step());
        Assert.Equal(SQLITE_DONE, copy.Step());
        copy.Finalize();
        copy.Close();
        db.Close();
    }

    [Fact]
    public void OpenKeepsCreateReplacesAndErrorsGiveTheirCode()
    {
        string file = Path.Combine(TestEnvironment.NewFolder(), "a.db");
        Filled(file).Close();

        DatabaseSqlite db = new DatabaseSqlite();
        // Open keeps the existing file and its two rows. A later Create on the same path starts
        // empty, so item no longer exists there.
        Assert.True(db.Open(file));
        db.Prepare("SELECT count(*) FROM item");
        db.Step();
        Assert.Equal(2, db.ColumnInt(0));
        db.Finalize();
        // Execute returns SQLite's error code both for a missing table and for text that is not
        // SQL at all.
        Assert.Equal(SQLITE_ERROR, db.Execute("SELECT * FROM missing"));
        Assert.Equal(SQLITE_ERROR, db.Execute("NOT SQL AT ALL"));
        db.Prepare("INSERT INTO item (name) VALUES (?)");
        // The text is bound as a parameter, so the apostrophe needs no quoting.
        db.BindText(1, "it's");
        Assert.Equal(SQLITE_DONE, db.Step());
        db.Finalize();
        db.Close();

        Assert.True(db.Create(file));
        Assert.Equal(SQLITE_ERROR, db.Execute("SELECT * FROM item"));
        db.Close();
    }
}

public class LicenceTests
{
    [Fact]
    public void NoNumberIsEverLicensed()
    {
        int code, serial, day, month, year;
        // Every call here is expected to fail. CheckNumber rejects the sample number and leaves
        // serial at 0. No number can be written, read back, deleted or generated, and the number
        // out parameters stay empty.
        Assert.Equal(RennedorLicence.LICENSE_INVALID, RennedorLicence.CheckNumber(1, "1234-5678-9012", out code, out serial, out day, out month, out year));
        Assert.Equal(0, serial);
        Assert.NotEqual(RennedorLicence.LICENSE_OK, RennedorLicence.CheckNumber(1, ""));

        string number, name;
        Assert.Equal(RennedorLicence.LICENSE_NOTFOUND, RennedorLicence.ReadNumber(1, out number, out name));
        Assert.Equal("", number);
        Assert.NotEqual(RennedorLicence.LICENSE_OK, RennedorLicence.WriteNumber(1, "1234", "me"));
        Assert.Equal(RennedorLicence.LICENSE_NOTFOUND, RennedorLicence.ReadNumber(1, out number, out name));
        Assert.NotEqual(RennedorLicence.LICENSE_OK, RennedorLicence.DeleteNumber(1));

        Assert.NotEqual(RennedorLicence.LICENSE_OK, RennedorLicence.GenerateNumber(1, out number, 42, 0, 12, 2026));
        Assert.Equal("", number);
    }
}

public class ImageMaskTests
{
    /// <summary>A control whose mouse handlers the test can call.</summary>
    class Mask : ImageMask
    {
        /// <summary>
        /// Each helper calls a protected handler with fixed arguments: Move with no button, Down
        /// with a left click at the given point, and Up with the left button at 0,0.
        /// </summary>
        public void Move(int x, int y) { OnMouseMove(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, x, y, 0)); }
        public void Down(int x, int y) { OnMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0)); }
        public void Up() { OnMouseUp(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 0, 0, 0)); }
        public void Leave() { OnMouseLeave(EventArgs.Empty); }
    }

    /// <summary>A 20x10 grey picture; mask region 1 is x 2..5, y 1..3, region 2 is x 10..17, y 4..8, the rest 0.</summary>
    static Mask Make()
    {
        // Each image pixel is grey with a blue value of 100 + x, so a pixel's colour shows which
        // column it came from.
        Bitmap image = new Bitmap(20, 10, PixelFormat.Format32bppArgb);
        image.SetResolution(96, 96);
        Bitmap mask = new Bitmap(20, 10, PixelFormat.Format8bppIndexed);
        BitmapData data = mask.LockBits(new Rectangle(0, 0, 20, 10), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
        // The 8-bit mask rows are padded to Stride bytes, so each pixel goes at y * Stride + x.
        // Region 2 runs down to the last row, which gives it a height of 6.
        byte[] pixels = new byte[data.Stride * 10];
        for (int y = 0; y < 10; y++)
            for (int x = 0; x < 20; x++)
            {
                image.SetPixel(x, y, Color.FromArgb(255, 100, 100, 100 + x));
                pixels[y * data.Stride + x] = (byte)(x >= 2 && x <= 5 && y >= 1 && y <= 3 ? 1 : x >= 10 && x <= 17 && y >= 4 ? 2 : 0);
            }
        System.Runtime.InteropServices.Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
        mask.UnlockBits(data);
        // A grey palette is set so that index i holds the value i. A later test shows that a mask
        // in a format without a palette yields no regions.
        ColorPalette palette = mask.Palette;
        for (int i = 0; i < palette.Entries.Length; i++)
            palette.Entries[i] = Color.FromArgb(255, i, i, i);
        mask.Palette = palette;

        // The control is twice the picture's size in each direction, so a control coordinate maps
        // to half its value in the picture.
        Mask control = new Mask { Width = 40, Height = 20 };
        control.Image = image;
        control.Mask = mask;
        return control;
    }

    static Color Drawn(Mask control, int index, int x, int y)
    {
        // Draws a single element onto a control-sized bitmap and samples one pixel, so colours can
        // be compared without painting the control.
        using (Bitmap target = new Bitmap(control.Width, control.Height))
        using (Graphics graphics = Graphics.FromImage(target))
        {
            control.DrawElement(graphics, index);
            return target.GetPixel(x, y);
        }
    }

    [Fact]
    public void ImageAndMaskGiveOneElementPerRegion()
    {
        Mask control = Make();
        // Element 0 covers the whole picture, and elements 1 and 2 cover the bounding boxes of
        // their mask values. Index 3 has no pixels, so its rectangle is empty and its bitmap null.
        Assert.Equal(new Rectangle(0, 0, 20, 10), control.RectangleElements[0]);
        Assert.Equal(new Rectangle(2, 1, 4, 3), control.RectangleElements[1]);
        Assert.Equal(new Rectangle(10, 4, 8, 6), control.RectangleElements[2]);
        Assert.Equal(Rectangle.Empty, control.RectangleElements[3]);
        Assert.Null(control.BitmapElements[3]);

        Bitmap region = control.BitmapElements[1];
        Assert.Equal(new Size(4, 3), region.Size);
        // Region 1's bitmap starts at picture column 2, so its first pixel has blue 102. In
        // element 0 the pixels belonging to other regions are transparent, while its own pixels
        // stay opaque.
        Assert.Equal(Color.FromArgb(255, 100, 100, 102).ToArgb(), region.GetPixel(0, 0).ToArgb());
        Assert.Equal(0, control.BitmapElements[0].GetPixel(3, 2).A);
        Assert.Equal(255, control.BitmapElements[0].GetPixel(0, 0).A);
        // GetRectangle scales the picture rectangle to the control size: 2,1,4,3 doubled is
        // 4,2,8,6.
        Assert.Equal(new Rectangle(4, 2, 8, 6), control.GetRectangle(1));
    }

    [Fact]
    public void HoverBrightensAndLeavingRestores()
    {
        Mask control = Make();
        // Control point 5,3 maps to picture point 2.5,1.5, inside region 1. The move there
        // brightens element 1 by more than 40 in red, and moving to 0,0 or leaving the control
        // restores the plain colour.
        control.BrightnessHoverElements[1] = new ImageMask.Brightness(0.2f, 0.2f, 0.2f);
        Color plain = Drawn(control, 1, 5, 3);
        control.CreateControl();

        control.Move(5, 3);
        Assert.True(Drawn(control, 1, 5, 3).R > plain.R + 40);
        control.Move(0, 0);
        Assert.Equal(plain, Drawn(control, 1, 5, 3));
        control.Move(5, 3);
        control.Leave();
        Assert.Equal(plain, Drawn(control, 1, 5, 3));
    }

    [Fact]
    public void ResizeIsReportedAndAMaskWithoutPaletteHasNoRegions()
    {
        Mask control = Make();
        int resized = 0;
        control.Resize += (sender, e) => resized++;
        control.Width = 60;
        Assert.Equal(1, resized);

        // A 32-bit mask has no palette, so no regions are built, and the move over a former region
        // completes without an exception.
        control.Mask = new Bitmap(20, 10, PixelFormat.Format32bppArgb);
        control.CreateControl();
        control.Move(5, 3);
    }

    [Fact]
    public void PressChecksAnEnabledRegionUntilReleased()
    {
        Mask control = Make();
        control.CreateControl();
        control.ColorCheckedElements[2] = Color.Red;
        // Point 25,12 maps to picture point 12.5,6, in region 2. While that region is disabled, a
        // press does not check it.
        control.Down(25, 12);
        Assert.False(control.CheckedElements[2]);

        control.EnabledElements[2] = true;
        control.Down(25, 12);
        Assert.True(control.CheckedElements[2]);
        Assert.Equal(Color.Red.ToArgb(), Drawn(control, 2, 25, 12).ToArgb());
        // Moving off the pressed region unchecks it, and moving back checks it again. Up then
        // releases it, so the red check colour is no longer drawn.
        control.Move(5, 3);
        Assert.False(control.CheckedElements[2]);
        control.Move(25, 12);
        Assert.True(control.CheckedElements[2]);
        control.Up();
        Assert.False(control.CheckedElements[2]);
        Assert.NotEqual(Color.Red.ToArgb(), Drawn(control, 2, 25, 12).ToArgb());
    }
}
