/*
 * Draws a picture stretched to the control and overlays up to 32 regions marked in a
 * palette-indexed mask bitmap. Each region is tinted by its checked and hover state. Setting Mask
 * runs three steps in order: a native call fills RectangleElements from the mask pixels, one ARGB
 * bitmap is allocated per region, and a second native call copies that region's pixels into it.
 * Mouse events map a point to a region through the mask's palette and hold that region checked
 * while the button is down. Because building the regions reads Image's resolution and pixels,
 * Image must be assigned before Mask.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ClassLib
{
  public class ImageMask : UserControl
  {
    /// <summary>
    /// Length of every per-region array; PointToIndex also matches no more than this many palette
    /// entries.
    /// </summary>
    private const int ElementCount = 32;

    private Bitmap _Image;
    public Bitmap Image
    {
      get
      {
        return _Image;
      }

      set
      {
        // Only repaints; region bitmaps keep the pixels copied from the previous picture until
        // Mask is assigned again.
        _Image = value;
        Invalidate();
      }
    }

    private Bitmap _Mask;
    public Bitmap Mask
    {
      get
      {
        return _Mask;
      }

      set
      {
        _Mask = value;
        // Rebuilds the regions before repainting so that OnPaint draws the new overlays.
        CreateElements();
        Invalidate();
      }
    }

    /// <summary>
    /// Region rectangles in mask pixel coordinates, filled by the native call; a Rectangle.Empty
    /// entry gets no bitmap.
    /// </summary>
    public Rectangle[] RectangleElements = new Rectangle[ElementCount];
    /// <summary>
    /// Created, replaced and disposed by the control itself.
    /// </summary>
    public Bitmap[] BitmapElements = new Bitmap[ElementCount];
    private bool[] HoverElements = new bool[ElementCount];

    public PropertyArray<bool> EnabledElements;
    public PropertyArray<bool> CheckedElements;
    public PropertyArray<Color> ColorCheckedElements;
    public PropertyArray<Color> ColorUncheckedElements;
    public PropertyArray<Brightness> BrightnessHoverElements;
    public PropertyArray<Brightness> BrightnessCheckedElements;
    public PropertyArray<Brightness> BrightnessUncheckedElements;

    /// <summary>
    /// -1 means no region; IndexClick is the region pressed by the held button.
    /// </summary>
    private int IndexHover = -1;
    private int IndexClick = -1;

    private System.ComponentModel.IContainer components;

    public ImageMask()
    {
      InitializeComponent();

      EnabledElements = new PropertyArray<bool>(ElementCount);
      CheckedElements = new PropertyArray<bool>(ElementCount);
      ColorCheckedElements = new PropertyArray<Color>(ElementCount);
      ColorUncheckedElements = new PropertyArray<Color>(ElementCount);
      BrightnessHoverElements = new PropertyArray<Brightness>(ElementCount);
      BrightnessCheckedElements = new PropertyArray<Brightness>(ElementCount);
      BrightnessUncheckedElements = new PropertyArray<Brightness>(ElementCount);

      // A change to a checked flag or a checked/unchecked colour redraws just that region at once
      // through CheckedChanged.
      CheckedElements.DataChanged = CheckedChanged;
      ColorCheckedElements.DataChanged = CheckedChanged;
      ColorUncheckedElements.DataChanged = CheckedChanged;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      if (Image == null)
      {
        return;
      }

      // Half pixel offset and nearest-neighbour sampling keep the scaled pixels sharp; DrawElement
      // uses the same settings, so the overlays line up with the picture drawn under them.
      e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
      e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
      e.Graphics.DrawImage(Image, new Rectangle(0, 0, Width, Height), 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel);

      for (int i = 0; i < ElementCount; i++)
      {
        DrawElement(e.Graphics, i);
      }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);

      // Redraws the region without its hover tint.
      if (IndexHover != -1)
      {
        HoverElements[IndexHover] = false;
        DrawElement(IndexHover);
        IndexHover = -1;
      }

      // Unchecks the pressed region but keeps IndexClick, so OnMouseMove can check it again if the
      // pointer comes back while the button is still down.
      if (IndexClick != -1)
      {
        CheckedElements[IndexClick] = false;
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      int i = PointToIndex(e.X, e.Y);

      // Redraws only when the pointer crosses into a different region: the old one loses its hover
      // tint, then the new one gains it.
      if (i != IndexHover)
      {
        Graphics graph = CreateGraphics();

        if (IndexHover != -1)
        {
          HoverElements[IndexHover] = false;
          DrawElement(graph, IndexHover);
        }

        if (i != -1)
        {
          HoverElements[i] = true;
          DrawElement(graph, i);
        }

        graph.Dispose();
        IndexHover = i;

        if (IndexClick != -1)
        {
          // While the button is held, the pressed region shows as checked only while the pointer
          // is over it, like a push button.
          CheckedElements[IndexClick] = (i == IndexClick);
        }
      }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      int i = PointToIndex(e.X, e.Y);

      // Presses outside any region or on a disabled region are ignored.
      if (i == -1 || EnabledElements[i] == false)
      {
        return;
      }

      // Checked state lasts only until OnMouseUp clears it.
      CheckedElements[i] = true;
      IndexClick = i;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      if (IndexClick != -1)
      {
        CheckedElements[IndexClick] = false;
        IndexClick = -1;
      }
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      Invalidate();
    }

    private int PointToIndex(int x, int y)
    {
      if (Mask == null || Mask.Width == 0 || Mask.Height == 0)
      {
        return -1;
      }

      // Control coordinates are scaled back to picture pixels; for example, with a 400-wide
      // control over a 200-wide image, sx is 2, so x = 151 maps to 75.
      float sx = (float)Width / Image.Width;
      float sy = (float)Height / Image.Height;

      x = (int)(x / sx);
      y = (int)(y / sy);

      if (x < 0 || y < 0 || x >= Mask.Width || y >= Mask.Height)
      {
        return -1;
      }

      // The palette position of the pixel's colour is the region index; a palette may hold fewer
      // entries than there are regions.
      Color color = Mask.GetPixel(x, y);
      Color[] entries = Mask.Palette.Entries;

      // Stops at whichever is shorter; if a colour sits at several palette positions, the lowest
      // position wins.
      for (int i = 0; i < ElementCount && i < entries.Length; i++)
      {
        if (color == entries[i])
        {
          return i;
        }
      }

      return -1;
    }

    private void CheckedChanged(int index)
    {
      DrawElement(index);
    }

    private void CreateElements()
    {
      if (Mask == null)
      {
        return;
      }

      // The order is required: rectangles are found first, bitmaps are then sized from them, and
      // pixels are copied into those bitmaps last.
      TimerX timer = new TimerX();
      FindElements();
      timer.Elapsed();

      TimerX elapsed = new TimerX();
      CreateElementBitmaps();
      elapsed.Elapsed();

      timer = new TimerX();
      CopyElementBitmaps();
      timer.Elapsed();
    }

    /// <summary>
    /// Receives the mask pixels, their size and stride, and writes count rectangles back into the
    /// array.
    /// </summary>
    [DllImport("BitmapWin32.dll", EntryPoint = "FindElementsWin32")]
    internal extern static void FindElementsWin32(IntPtr Pixel, Int32 Width, Int32 Height, Int32 Stride, [Out, MarshalAs(UnmanagedType.LPArray)] Rectangle[] ranges, Int32 count);

    private void FindElements()
    {
      BitmapData imageData = null;

      try
      {
        // The lock keeps the mask's own pixel format, so the native code gets the pixels
        // unconverted.
        imageData = Mask.LockBits(new Rectangle(0, 0, Mask.Width, Mask.Height), ImageLockMode.ReadOnly, Mask.PixelFormat);
        FindElementsWin32(imageData.Scan0, imageData.Width, imageData.Height, imageData.Stride, RectangleElements, RectangleElements.Length);
        Mask.UnlockBits(imageData);
      }
      catch (Exception e)
      {
        // Unlocks only if the lock succeeded; the error is reported and not rethrown.
        if (imageData != null)
          Mask.UnlockBits(imageData);
        ExceptionX.DisplayError(e, "FindElements");
      }
    }

    private void CreateElementBitmaps()
    {
      for (int i = 0; i < ElementCount; i++)
      {
        // Old bitmaps are disposed before being replaced; regions with an empty rectangle stay
        // null, and DrawElement skips those.
        if (BitmapElements[i] != null)
        {
          BitmapElements[i].Dispose();
          BitmapElements[i] = null;
        }

        if (RectangleElements[i] != Rectangle.Empty)
        {
          BitmapElements[i] = new Bitmap(RectangleElements[i].Width, RectangleElements[i].Height, PixelFormat.Format32bppArgb);
          // Matches the picture's resolution.
          BitmapElements[i].SetResolution(Image.HorizontalResolution, Image.VerticalResolution);
        }
      }
    }

    /// <summary>
    /// Receives the picture and mask pixels with their strides, the region index, the destination
    /// bitmap, and the region rectangle by value.
    /// </summary>
    [DllImport("BitmapWin32.dll", EntryPoint = "CopyElementWin32")]
    internal extern static void CopyElementWin32(IntPtr PixelSource, Int32 StrideSource, IntPtr PixelMask, Int32 StrideMask, Int32 IndexMask, IntPtr PixelDest, Int32 StrideDest, [In, MarshalAs(UnmanagedType.Struct)] Rectangle range);

    private void CopyElementBitmaps()
    {
      BitmapData MaskData = null;
      BitmapData ImageData = null;

      try
      {
        MaskData = Mask.LockBits(new Rectangle(0, 0, Mask.Width, Mask.Height), ImageLockMode.ReadOnly, Mask.PixelFormat);
        // Both sources are locked once and shared by every region's copy.
        ImageData = Image.LockBits(new Rectangle(0, 0, Image.Width, Image.Height), ImageLockMode.ReadOnly, Image.PixelFormat);

        for (int i = 0; i < ElementCount; i++)
        {
          if (BitmapElements[i] != null)
          {
            BitmapData BitmapData = null;
            Bitmap Bitmap = BitmapElements[i];
            // Each region bitmap is locked write-only in its own ARGB format while the native code
            // fills it.
            BitmapData = Bitmap.LockBits(new Rectangle(0, 0, Bitmap.Width, Bitmap.Height), ImageLockMode.WriteOnly, Bitmap.PixelFormat);
            CopyElementWin32(ImageData.Scan0, ImageData.Stride, MaskData.Scan0, MaskData.Stride, i, BitmapData.Scan0, BitmapData.Stride, RectangleElements[i]);
            Bitmap.UnlockBits(BitmapData);
          }
        }

        Image.UnlockBits(ImageData);
        Mask.UnlockBits(MaskData);
      }
      catch (Exception e)
      {
        if (ImageData != null)
          Image.UnlockBits(ImageData);
        if (MaskData != null)
          Mask.UnlockBits(MaskData);
        ExceptionX.DisplayError(e, "CopyElementBitmaps");
      }
    }

    public void DrawElement(int index)
    {
      // Draws directly onto the control outside OnPaint; the next full repaint draws it again.
      Graphics graph = CreateGraphics();
      DrawElement(graph, index);
      graph.Dispose();
    }

    public void DrawElement(Graphics graph, int index)
    {
      Bitmap bitmap = BitmapElements[index];
      if (bitmap == null)
      {
        return;
      }

      // Identity 5x5 colour matrix; row 4 is a per-channel offset in 0..1 units added after the
      // scaling rows.
      float[][] matrixItems =
      {
        new float[] { 1, 0, 0, 0, 0 },
        new float[] { 0, 1, 0, 0, 0 },
        new float[] { 0, 0, 1, 0, 0 },
        new float[] { 0, 0, 0, 1, 0 },
        new float[] { 0, 0, 0, 0, 1 }
      };

      if (CheckedElements[index])
      {
        if (ColorCheckedElements[index] != Color.Empty)
        {
          // Zeroing the diagonal drops the source colour, and the offset row supplies a flat
          // colour while alpha is kept, so the region's shape survives; for example, RGB (255,
          // 128, 0) gives offsets 1, 0.502, 0.
          matrixItems[0][0] = 0;
          matrixItems[1][1] = 0;
          matrixItems[2][2] = 0;

          matrixItems[4][0] = ColorCheckedElements[index].R / 255.0f;
          matrixItems[4][1] = ColorCheckedElements[index].G / 255.0f;
          matrixItems[4][2] = ColorCheckedElements[index].B / 255.0f;
        }
        else if (BrightnessCheckedElements[index] != null)
        {
          // Used only when no colour is set; for example, R = 0.2 adds about 51 of 255 to red.
          matrixItems[4][0] += BrightnessCheckedElements[index].R;
          matrixItems[4][1] += BrightnessCheckedElements[index].G;
          matrixItems[4][2] += BrightnessCheckedElements[index].B;
        }
      }
      else
      {
        if (ColorUncheckedElements[index] != Color.Empty)
        {
          matrixItems[0][0] = 0;
          matrixItems[1][1] = 0;
          matrixItems[2][2] = 0;

          matrixItems[4][0] = ColorUncheckedElements[index].R / 255.0f;
          matrixItems[4][1] = ColorUncheckedElements[index].G / 255.0f;
          matrixItems[4][2] = ColorUncheckedElements[index].B / 255.0f;
        }
        else if (BrightnessUncheckedElements[index] != null)
        {
          matrixItems[4][0] += BrightnessUncheckedElements[index].R;
          matrixItems[4][1] += BrightnessUncheckedElements[index].G;
          matrixItems[4][2] += BrightnessUncheckedElements[index].B;
        }
      }

      // Hover brightness is added on top of either state, so a hovered region with a flat colour
      // is brightened too.
      if (HoverElements[index] && BrightnessHoverElements[index] != null)
      {
        matrixItems[4][0] += BrightnessHoverElements[index].R;
        matrixItems[4][1] += BrightnessHoverElements[index].G;
        matrixItems[4][2] += BrightnessHoverElements[index].B;
      }

      ColorMatrix colorMatrix = new ColorMatrix(matrixItems);
      ImageAttributes imageAtt = new ImageAttributes();
      imageAtt.SetColorMatrix(colorMatrix);

      graph.PixelOffsetMode = PixelOffsetMode.Half;
      graph.InterpolationMode = InterpolationMode.NearestNeighbor;

      // The bitmap is stretched into the region's rectangle scaled to the control.
      graph.DrawImage(
        bitmap,
        GetRectangle(index),
        0, 0, bitmap.Width, bitmap.Height,
        GraphicsUnit.Pixel,
        imageAtt);
      imageAtt.Dispose();
    }

    /// <summary>
    /// Scales a mask rectangle to control coordinates, rounding each value; for example, X = 10 and
    /// Width = 25 with sx = 1.5 give X = 15 and width 38.
    /// </summary>
    public Rectangle GetRectangle(int index)
    {
      Rectangle rect = RectangleElements[index];
      float sx = (float)Width / Image.Width;
      float sy = (float)Height / Image.Height;
      return new Rectangle((int)(rect.X * sx + 0.5f), (int)(rect.Y * sy + 0.5f), (int)(rect.Width * sx + 0.5f), (int)(rect.Height * sy + 0.5f));
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      // The region bitmaps were made by the control; the picture and the mask belong to the caller.
      if (disposing)
      {
        // Only the region bitmaps are disposed here.
        foreach (Bitmap bitmap in BitmapElements)
          if (bitmap != null)
            bitmap.Dispose();
      }

      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    }

    /// <summary>
    /// Per-channel offsets added to the colour matrix's offset row, measured as fractions of full
    /// channel intensity.
    /// </summary>
    public class Brightness
    {
      public float R;
      public float G;
      public float B;

      public Brightness()
      {
        R = 0;
        G = 0;
        B = 0;
      }

      public Brightness(float R, float G, float B)
      {
        this.R = R;
        this.G = G;
        this.B = B;
      }

      /// <summary>
      /// Returns a new zero instance on each call.
      /// </summary>
      public static Brightness Empty { get { return new Brightness(); } }
    }
  }
}
