[Option]
ICBody = Ny4P065C
Client = Quaneno
