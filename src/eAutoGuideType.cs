// The names are child object names in UIPart_FieldGuide.
public enum eAutoGuideType : int
{
	Select,
	Move,
	Attack,
	Tactic_tile,
}
