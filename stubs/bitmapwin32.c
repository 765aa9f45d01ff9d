/*
 * Stand-in for BitmapWin32.dll on Linux, mapped in by ClassLib.dll.config.
 * Caller: ImageMask, which splits a picture into regions by an 8-bit indexed mask.
 */
#include <limits.h>
#include <stdint.h>

/* The layout of System.Drawing.Rectangle. */
typedef struct {
    int32_t x, y, width, height;
} rectangle_t;

/* For each index 0..count-1, the bounding rectangle of the mask pixels that hold it; an empty
   rectangle where none does. */
void FindElementsWin32(const uint8_t *pixels, int32_t width, int32_t height, int32_t stride, rectangle_t *ranges,
                       int32_t count)
{
    for (int i = 0; i < count; i++) {
        ranges[i].x = ranges[i].y = INT_MAX;
        ranges[i].width = ranges[i].height = INT_MIN;
    }
    for (int y = 0; y < height; y++) {
        const uint8_t *row = pixels + (intptr_t)y * stride;
        for (int x = 0; x < width; x++) {
            int i = row[x];
            if (i >= count)
                continue;
            rectangle_t *r = &ranges[i];
            if (x < r->x) r->x = x;
            if (y < r->y) r->y = y;
            if (x > r->width) r->width = x;   /* right-most x until the end */
            if (y > r->height) r->height = y; /* bottom-most y until the end */
        }
    }
    for (int i = 0; i < count; i++) {
        rectangle_t *r = &ranges[i];
        if (r->x == INT_MAX) {
            r->x = r->y = r->width = r->height = 0;
        } else {
            r->width = r->width - r->x + 1;
            r->height = r->height - r->y + 1;
        }
    }
}

/* Copies the region index of the 32-bit source into the 32-bit ARGB element bitmap, whose origin
   is the range's corner; pixels of other regions become fully transparent. */
void CopyElementWin32(const uint8_t *source, int32_t sourceStride, const uint8_t *mask, int32_t maskStride,
                      int32_t index, uint8_t *dest, int32_t destStride, rectangle_t range)
{
    for (int y = 0; y < range.height; y++) {
        const uint32_t *from = (const uint32_t *)(source + (intptr_t)(range.y + y) * sourceStride) + range.x;
        const uint8_t *m = mask + (intptr_t)(range.y + y) * maskStride + range.x;
        uint32_t *to = (uint32_t *)(dest + (intptr_t)y * destStride);
        for (int x = 0; x < range.width; x++)
            to[x] = m[x] == index ? from[x] : 0;
    }
}
