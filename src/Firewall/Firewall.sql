-- The schema and seed rows of Firewall.mdb, which the build makes from this file with sqlite3
-- (stubs/OleDb.cs opens it in place of the Access database). The build then loads the world's
-- IP-to-country ranges into IpToCountry from the npm package named in package.json.

-- The admin login: change it on Default.aspx.
CREATE TABLE Korisnik (KorisnickoIme TEXT, Sifra TEXT);
INSERT INTO Korisnik VALUES ('admin', 'admin');

CREATE TABLE BOTBlocker (ImeBota TEXT, Redirekcija TEXT, Vreme TEXT);

CREATE TABLE IPBlocker (IPAdresa TEXT, Vreme TEXT, Zemlja TEXT, Redirekcija TEXT, BrojPokusaja INTEGER);

-- Each keyword holds a character outside base64's A-Za-z0-9+/=, so that no page's __VIEWSTATE matches it.
CREATE TABLE SQLBlocker (SQLKomanda TEXT);
INSERT INTO SQLBlocker VALUES ('--'), (';'), ('/*'), ('xp_'), ('union select'), ('drop table');

CREATE TABLE IpToCountry (IPFrom INTEGER, IPTo INTEGER, Country TEXT);
INSERT INTO IpToCountry VALUES
(0, 16777215, 'RESERVED'),              -- 0.0.0.0/8
(167772160, 184549375, 'RESERVED'),     -- 10.0.0.0/8
(1681915904, 1686110207, 'RESERVED'),   -- 100.64.0.0/10
(2130706432, 2147483647, 'RESERVED'),   -- 127.0.0.0/8
(2851995648, 2852061183, 'RESERVED'),   -- 169.254.0.0/16
(2886729728, 2887778303, 'RESERVED'),   -- 172.16.0.0/12
(3221225472, 3221225727, 'RESERVED'),   -- 192.0.0.0/24
(3221225984, 3221226239, 'RESERVED'),   -- 192.0.2.0/24
(3232235520, 3232301055, 'RESERVED'),   -- 192.168.0.0/16
(3323068416, 3323199487, 'RESERVED'),   -- 198.18.0.0/15
(3325256704, 3325256959, 'RESERVED'),   -- 198.51.100.0/24
(3405803776, 3405804031, 'RESERVED'),   -- 203.0.113.0/24
(3758096384, 4026531839, 'RESERVED'),   -- 224.0.0.0/4
(4026531840, 4294967295, 'RESERVED');   -- 240.0.0.0/4
