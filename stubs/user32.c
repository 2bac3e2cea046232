/* Stand-in for the caret calls of Windows' user32.dll, which Win32Caret makes. Built to
   libuser32.so beside EMR.Winform.dll, where Mono finds it for "user32.dll". It draws no caret:
   each call only reports success. */

int CreateCaret(void *hWnd, void *hBitmap, int nWidth, int nHeight) { return 1; }

int SetCaretPos(int x, int y) { return 1; }

int ShowCaret(void *hWnd) { return 1; }

int HideCaret(void *hWnd) { return 1; }
