/* Stand-in for Windows' user32.dll (the beep device): MessageBeep makes no sound and reports success. */
int MessageBeep(unsigned int uType)
{
	(void)uType;
	return 1;
}
