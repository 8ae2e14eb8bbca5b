/// <summary>
/// Delegate taking a handle, an unsigned message code and two pointer-sized arguments, returning a
/// pointer-sized result.
/// </summary>
internal delegate nint WindowProc(nint hWnd, uint msg, nint wParam, nint lParam);
