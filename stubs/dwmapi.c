/* Stand-in for Windows' dwmapi.dll: desktop composition is always on, as on Windows 8 and later. */
int DwmIsCompositionEnabled(int *enabled)
{
    *enabled = 1;
    return 0; /* S_OK */
}
