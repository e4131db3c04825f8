/*
 * Value sets for optional fields of the ad network's user profile: connection, education,
 * ethnicity, gender, marital status and sexual orientation. Each is numbered from zero in
 * declaration order, so default(T) is the first member, such as wifi, other or male. The name
 * other is 0 in UserEducation but last in UserEthnicity and UserGender, so the same name carries
 * different numbers across sets.
 */
namespace FyberPlugin
{
    public enum UserConnection
    {
        wifi,
        three_g
    }

    public enum UserEducation
    {
        other,
        none,
        high_school,
        in_college,
        some_college,
        associates,
        bachelors,
        masters,
        doctorate
    }

    public enum UserEthnicity
    {
        asian,
        black,
        hispanic,
        indian,
        middle_eastern,
        native_american,
        pacific_islander,
        white,
        other
    }

    public enum UserGender
    {
        male,
        female,
        other
    }

    public enum UserMaritalStatus
    {
        single,
        relationship,
        married,
        divorced,
        engaged
    }

    public enum UserSexualOrientation
    {
        straight,
        bisexual,
        gay,
        unknown
    }
}
