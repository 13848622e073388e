[Option]
ICBody = NX13P44A
Client = Quaneno
