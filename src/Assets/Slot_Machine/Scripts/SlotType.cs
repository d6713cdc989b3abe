public enum SlotType
{
	A,
	B,
	C,
	D,
	E
}
