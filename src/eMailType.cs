// The mail's sub type (MailData.mail_sub_type); 0 is a mail with no sub type.
public enum eMailType : int
{
	Clan = 1,
}
