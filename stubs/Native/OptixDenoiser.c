// Stands in for the OptiX denoiser plugin (OptixDenoiser.dll): a 3x3 box filter on RGBAHalf pixels, blended with the input, see README.
#include <stdint.h>

/* Share of the input kept in the output, as the denoiser's blend factor. */
static float blend;

/* The program's output already goes to the process console. */
void ShowConsole(void)
{
}

void SetBlend(float value)
{
    blend = value;
}

void Denoise(const _Float16 *input, _Float16 *output, int width, int height)
{
    for (int y = 0; y < height; y++)
    {
        for (int x = 0; x < width; x++)
        {
            const _Float16 *p = input + ((long)y * width + x) * 4;
            _Float16 *q = output + ((long)y * width + x) * 4;
            for (int c = 0; c < 3; c++)
            {
                float sum = 0;
                int n = 0;
                for (int j = y - 1; j <= y + 1; j++)
                {
                    for (int i = x - 1; i <= x + 1; i++)
                    {
                        if (i >= 0 && j >= 0 && i < width && j < height)
                        {
                            sum += (float)input[((long)j * width + i) * 4 + c];
                            n++;
                        }
                    }
                }
                q[c] = (_Float16)(sum / n * (1 - blend) + (float)p[c] * blend);
            }
            q[3] = p[3];
        }
    }
}
